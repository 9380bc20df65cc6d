using System.Collections.Generic;
using System.Reflection;
using MG_Tools;
using UnityEngine;
using Xunit;

// Rules of the mini-games, through their classes as the mini-games use them.
[Collection("game")]
public class MinigameTests
{
	// Mini-game 08 (InfectionField): a row of cells, each linked to the ones around it as InitBesides links them.
	static InfectionCell[] Row(int count)
	{
		// Each cell is made at column i, row 0, so all the cells lie in one row.
		Transform field = new GameObject("field").transform;
		InfectionCell[] cells = new InfectionCell[count];
		for (int i = 0; i < count; ++i)
			cells[i] = InfectionCell.Create(i, 0, new Vector2(107f, -105f), new Vector2(107f, 105f), field);
		// Cells are linked only to their neighbours one index away. With 4 cells, row[1] is beside
		// row[0] and row[2], and row[3] is beside row[2] only.
		for (int i = 0; i < count; ++i)
			for (int k = 0; k < count; ++k)
				if (Mathf.Abs(i - k) <= 1 && i != k)
					cells[i].AddBeside(cells[k]);
		return cells;
	}

	static InfectionTeamElement Put(InfectionCell cell, InfectionTeamElement.Team team)
	{
		InfectionTeamElement element = new GameObject("element").AddComponent<InfectionTeamElement>();
		// The element is given to the cell before its team is set.
		cell.Element = element;
		element.CurrentTeam = team;
		return element;
	}

	// InfectionField copies an element to a beside cell and moves it to a cell two steps away, nowhere further.
	[Fact]
	public void InfectionElementCopiesOneStepAndJumpsTwo()
	{
		UnityEngine.Engine.Reset();
		InfectionCell[] row = Row(4);

		Assert.True(row[0].HaveBesideAs(row[1]));
		Assert.False(row[0].HaveBesideAs(row[2]));
		// row[0] and row[2] share row[1] as a beside cell. row[3] shares none with row[0], so a
		// jump of three is refused.
		Assert.True(row[0].HaveCommonBesideWith(row[2]));
		Assert.False(row[0].HaveCommonBesideWith(row[3]));
	}

	[Fact]
	public void InfectionElementTakesOverTheOtherTeamAroundWhereItLands()
	{
		UnityEngine.Engine.Reset();
		InfectionCell[] row = Row(4);
		Put(row[1], InfectionTeamElement.Team.Player);
		InfectionTeamElement left = Put(row[0], InfectionTeamElement.Team.Enemy);
		InfectionTeamElement right = Put(row[2], InfectionTeamElement.Team.Enemy);
		InfectionTeamElement far = Put(row[3], InfectionTeamElement.Team.Enemy);

		// The spread from row[1] reaches its two beside cells only. row[3] is two steps away and
		// stays Enemy.
		row[1].InfectBesides();

		Assert.Equal(InfectionTeamElement.Team.Player, left.CurrentTeam);
		Assert.Equal(InfectionTeamElement.Team.Player, right.CurrentTeam);
		Assert.Equal(InfectionTeamElement.Team.Enemy, far.CurrentTeam);
	}

	// When the game is over (TryToFinishField) the cells are locked: a click does not reach the field.
	[Fact]
	public void LockedInfectionCellTakesNoClick()
	{
		UnityEngine.Engine.Reset();
		InfectionCell cell = Row(1)[0];
		int clicks = 0;
		cell.onMouseClick += c => clicks++;

		// The first press and release counts as a click. After Locked is set, the same pair must
		// not count, so the total stays 1.
		cell.LeftMouseDown(Vector2.zero);
		cell.LeftMouseUp(Vector2.zero);
		cell.Locked = true;
		cell.LeftMouseDown(Vector2.zero);
		cell.LeftMouseUp(Vector2.zero);

		Assert.Equal(1, clicks);
	}

	// mg12_pazle: the field's cells (Field_component) copied to a matrix; a part lying in a cell snaps to its centre
	// and reads that cell. Rows count from the top.
	[Fact]
	public void PartOnTheFieldSnapsToTheCellItLiesIn()
	{
		UnityEngine.Engine.Reset();
		GameObject go = new GameObject("field");
		go.transform.position = new Vector3(500f, 400f, 0f);
		// The field spans x 350..650 and y 300..500. GenerateMap(3, 2) makes 100 by 100 cells.
		go.AddComponent<BoxCollider>().size = new Vector3(300f, 200f, 0f);
		Field_component field = go.AddComponent<Field_component>();
		field.GenerateMap(3, 2);
		// Cells is indexed row first here: [0, 2] is the cell that Point(2, 0) reads back as 7.
		field.Cells[0, 2].type = 7;
		field.ReInit();
		Field_matrix matrix = new Field_matrix();
		matrix.InitByOtherField(field);

		// For x 630 the column is 2 (550..650), whose centre is 600. For y 410 the row is 0, the
		// top one (400..500), whose centre is 450. The z from GetNearestPos is -100, whatever z is
		// passed in.
		Point cell = matrix.GetCoordByCenter(new Vector3(630f, 410f, -5f));

		Assert.Equal(new Point(2, 0), cell);
		Assert.Equal(7, matrix[cell]);
		Assert.Equal(new Vector3(600f, 450f, -100f), matrix.GetNearestPos(cell));
	}

	// The password lock of 25_zoom_storeroom: buttons to press in order (SequencePassword of SequencePasswordElements),
	// each element on its button's zone, linked to the one before it, as the scene file links them.
	static void Set(object component, string field, object value)
	{
		// This sets private serialized fields by name. If the name is wrong, GetField returns null
		// and SetValue throws.
		component.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, value);
	}

	static SequencePassword NewLock(out ActiveZone[] buttons, out SequencePasswordElement[] elements)
	{
		GameObject root = new GameObject("25_zoom_storeroom");
		buttons = new ActiveZone[3];
		elements = new SequencePasswordElement[3];
		for (int i = 0; i < 3; ++i)
		{
			GameObject go = new GameObject("m_zoneEnterPassword" + (i + 1));
			go.transform.parent = root.transform;
			buttons[i] = go.AddComponent<ActiveZone>();
			elements[i] = go.AddComponent<SequencePasswordElement>();
			// The first element is the start, the last is the final one, and each is linked to the
			// one before it.
			Set(elements[i], "m_selfElement", buttons[i]);
			Set(elements[i], "m_isStartElement", i == 0);
			Set(elements[i], "m_isFinalElement", i == 2);
			Set(elements[i], "m_prev", i > 0 ? elements[i - 1] : null);
		}
		SequencePassword password = root.AddComponent<SequencePassword>();
		Set(password, "m_elements", elements);
		// One fixed step is run before the lock is handed out. The tests press right after it.
		Engine.Frame(Engine.FixedStep);
		return password;
	}

	/// <summary>
	/// A press and a release at the same point count as one click on the responder.
	/// </summary>
	static void Press(MouseResponder button)
	{
		button.LeftMouseDown(Vector2.zero);
		button.LeftMouseUp(Vector2.zero);
	}

	[Fact]
	public void PasswordPressedInOrderOpensOnce()
	{
		UnityEngine.Engine.Reset();
		// The lock runs with a profile played inside a SaveFolder, which the using block disposes.
		using (new SaveFolder())
		{
			ProfileTests.Play("player");
			ActiveZone[] buttons;
			SequencePasswordElement[] elements;
			SequencePassword password = NewLock(out buttons, out elements);
			int opened = 0;
			password.OnFinish += p => opened++;

			Assert.Same(elements[0], password.Next);
			Press(buttons[0]);
			Assert.Same(elements[1], password.Next);
			Press(buttons[1]);
			Press(buttons[2]);
			// The lock opens after the last press, once time has run. OnFinish must fire exactly
			// once.
			Engine.Run(0.5f);

			Assert.Equal(1, opened);
			Assert.True(password.Done);
		}
	}

	[Fact]
	public void PasswordButtonPressedOutOfTurnIsAnError()
	{
		UnityEngine.Engine.Reset();
		using (new SaveFolder())
		{
			ProfileTests.Play("player");
			ActiveZone[] buttons;
			SequencePasswordElement[] elements;
			SequencePassword password = NewLock(out buttons, out elements);
			List<MouseResponder> errors = new List<MouseResponder>();
			elements[1].OnError += errors.Add;

			// Pressing the second button first raises OnError on that element. It stays not done,
			// and Next stays at the first element.
			Press(buttons[1]);

			Assert.Equal(new List<MouseResponder> { buttons[1] }, errors);
			Assert.False(elements[1].Done);
			Assert.Same(elements[0], password.Next);
		}
	}

	// 26_mg_calculations (MgCalculationsField): pick two numbers and an operation; a product that is one of the
	// results marks it done and the numbers used and takes a fuse away; the last result completes the field.
	// Made as the scene file makes it: numbers 3, 4, 5, 4 on sprites, a product button, results 12 and 20, two fuses.
	sealed class Calculations
	{
		public MgCalculationsOperrand[] numbers;
		public Button product;
		public MgCalculationsResult[] results;
		public MgCalculationsFuse[] fuses;
		public MgCalculationsField field;

		public Calculations()
		{
			// The numbers give 3 × 4 = 12 with indices 0 and 1, and 5 × 4 = 20 with indices 2 and
			// 3.
			numbers = new[] { Number(3), Number(4), Number(5), Number(4) };
			product = new GameObject("product").AddComponent<Button>();
			product.gameObject.AddComponent<MgCalculationsOperation>();
			results = new[] { Inactive<MgCalculationsResult>("result_12", "m_value", 12, "m_layerMarker"),
				Inactive<MgCalculationsResult>("result_20", "m_value", 20, "m_layerMarker") };
			fuses = new[] { Inactive<MgCalculationsFuse>("fuse_1", "m_targetPos", Vector3.down, "m_selfLayer"),
				Inactive<MgCalculationsFuse>("fuse_2", "m_targetPos", Vector3.down, "m_selfLayer") };
			GameObject go = new GameObject("field");
			// The field and the results and fuses are made inactive. Their private fields are set
			// first and they are activated last, so they start with their lists and layers in
			// place.
			go.SetActive(false);
			field = go.AddComponent<MgCalculationsField>();
			Set(field, "m_operrands", new List<MgCalculationsOperrand>(numbers));
			Set(field, "m_operations", new List<MgCalculationsOperation> { product.GetComponent<MgCalculationsOperation>() });
			Set(field, "m_results", new List<MgCalculationsResult>(results));
			Set(field, "m_fuses", new List<MgCalculationsFuse>(fuses));
			Set(field, "m_zoneFieldBlocker", new GameObject("blocker").AddComponent<ActiveZone>());
			foreach (MonoBehaviour part in new MonoBehaviour[] { results[0], results[1], fuses[0], fuses[1], field })
				part.gameObject.SetActive(true);
		}

		static MgCalculationsOperrand Number(int value)
		{
			GameObject go = new GameObject("number_" + value);
			go.AddComponent<Sprite>();
			MgCalculationsOperrand number = go.AddComponent<MgCalculationsOperrand>();
			Set(number, "m_value", value);
			return number;
		}

		static T Inactive<T>(string name, string field, object value, string layerField) where T : MonoBehaviour
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			T part = go.AddComponent<T>();
			Set(part, field, value);
			Set(part, layerField, new GameObject(name + "_layer").AddComponent<Sprite>());
			return part;
		}

		// as a player clicks: a number, a pause, another, a pause, the operation
		public void Calculate(int first, int second)
		{
			// The clicks go to the numbers' Sprite components, with half a second between clicks,
			// as a player would pause.
			Press(numbers[first].GetComponent<Sprite>());
			Engine.Run(0.5f);
			Press(numbers[second].GetComponent<Sprite>());
			Engine.Run(0.5f);
			Press(product);
			Engine.Run(1f);
		}
	}

	[Fact]
	public void RightProductsMarkTheirResultsAndCompleteTheField()
	{
		UnityEngine.Engine.Reset();
		Calculations game = new Calculations();
		int completed = 0;
		game.field.OnComplete += rewind => completed++;

		// 3 × 4 = 12 marks the first result, uses both numbers and removes one fuse. The field is
		// not yet complete.
		game.Calculate(0, 1);

		Assert.True(game.results[0].Done);
		Assert.False(game.results[1].Done);
		Assert.True(game.numbers[0].Used && game.numbers[1].Used);
		Assert.True(game.fuses[0].Removed);
		Assert.False(game.fuses[1].Removed);
		Assert.Equal(0, completed);

		// 5 × 4 = 20 is the last result, so OnComplete fires once.
		game.Calculate(2, 3);
		Assert.True(game.results[1].Done);
		Assert.Equal(1, completed);
	}

	[Fact]
	public void WrongProductLeavesTheNumbersFree()
	{
		UnityEngine.Engine.Reset();
		Calculations game = new Calculations();

		// 3 × 5 = 15 is no result, so both numbers are left unused, inactive and unlocked, and no
		// fuse goes.
		game.Calculate(0, 2);

		Assert.False(game.results[0].Done || game.results[1].Done);
		Assert.False(game.numbers[0].Used || game.numbers[2].Used);
		Assert.False(game.numbers[0].Active || game.numbers[2].Active);
		Assert.False(game.numbers[0].Locked || game.numbers[2].Locked);
		Assert.False(game.fuses[0].Removed);
	}
}
