using System.Text;
using Xunit;

// app.ini, mpx.ini and splash.ini are read through StringTable: `key = value` lines, '#' comments.
public class StringTableTests
{
	[Fact]
	public void IniLinesGiveKeysAndValues()
	{
		StringTable table = new StringTable();
		// "A\\nB" is a backslash and n in the file, which reads back as a newline. A line without
		// '=' gives no key, and a missing key reads as the empty string.
		table.Load(Encoding.UTF8.GetBytes("# comment\nlanguage = DE\ntitle = A\\nB\nno pair here\n"));

		Assert.Equal("DE", table.GetString("language"));
		Assert.Equal("A\nB", table["title"]);
		Assert.False(table.HasString("no pair here"));
		Assert.Equal(string.Empty, table.GetString("missing"));
	}
}
