using UnityEngine;
using System.Collections.Generic;

namespace MG_Tools
{
	/// <summary>
	/// Для реализации идей DI и для избегания дебилдов я выделяю общие интерфейсы.
	/// Для составления пути, точнее его подготовки нужно заполнить массив в системе координат с 0-ля.
	/// </summary>
	public enum Direction
	{
		/// <summary>
		/// None is last, so default(Direction) reads as Left, not None.
		/// </summary>
		Left,
		Right,
		Up,
		Down,
		None
	}

	/// <summary>
	/// The indexer takes the row (y) before the column (x).
	/// </summary>
	public interface IField
	{	
		/// <summary>
		/// Количество рядов
		/// </summary>
		int height { get; }
		int width { get; }
		float cellHeight { get; }
		float cellWidth { get; }
		int[,] map { get; }
		/// <summary>
		/// Получить значение поля по координате. 
		/// Координаты вычисляются относительно меша с 0-ля. OY направролено вверх.
		/// </summary>
		int this[int yPos, int xPos] { get; }
		/// <summary>
		/// Получение значения по обьекту Point
		/// </summary>
		int this[Point pos] { get; }
		/// <summary>
		/// Геттер для метода Init.
		/// </summary>
		Rect rect { get; }
		void Init(BoxCollider collider);
		int RevertCoordY(int val);
		Vector3 GetNearestPos(Point coord);
		Vector2 PositionOnField(Vector3 m_currentCoord);
		Point GetCoordByCenter(Vector3 m_currentCoord);
		bool IsInBounds(Point p);
		Point GetCoordByDir(Vector3 m_currentCoord, Direction dir);
		bool IsAllowDirection(Vector3 partPos, Direction dir, int type);
		/// <summary>
		/// distance is passed by ref, so the caller's variable may be overwritten.
		/// </summary>
		Direction CurrDirection (Vector2 startPos, Vector2 nextPos, ref float distance);
		void ShowMap();
	}
	
	/// <summary>
	/// Реализация путей.
	/// Уношу на уровень выше.
	/// </summary>
	public interface IPath<T>
	{
		/// <summary>
		/// Both lists have setters, so callers can replace a list outright.
		/// </summary>
		List<T> path{ get; set;}
		List<T> path_curve{ get; set;}
		void Add (T m_node);
		T this [int pos] { get; set; }
		void Clear ();
		void Init ();
	} 
} //MG_Tools
