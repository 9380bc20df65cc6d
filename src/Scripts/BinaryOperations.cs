/*
 * Turns an int into 32 booleans, or a string of 32 "1" and "0" characters, most significant bit
 * first; zero or negative input gives all false.
 */
using System.Collections.Generic;

class BinaryOperations
{

	public static bool[] GetBinaryRepresentation(int i)
	{
		List<bool> results = new List<bool>();

		while (i > 0)
		{
			int b = i % 2;
			i /= 2;
			results.Add(b == 1);
		}

		while (results.Count < 32)
		{
			results.Add(false);
		}
		results.Reverse();
		
		return results.ToArray();
	}
	
	public static string GetBinaryRepresentationAsString(int i)
	{
		bool[] binaryRepresentation = GetBinaryRepresentation(i);
		string str = string.Empty;
		foreach (bool t in binaryRepresentation)
		{
			str += t ? "1" : "0";
		}
		return str;
	}
}
