/*
 * One tile of the pipe puzzle: four serialized tables list, for each side water can enter from,
 * the sides it leaves by. A click rotates the tile a quarter turn and remaps those tables to
 * match. The board reads the tables through CanEnterByDir and GetFlowOutDirs, drives PlayAnim on
 * the tile's animation controllers, and keeps the entry sides reached so far in enterdDir.
 */
using UnityEngine;
using System.Collections.Generic;


public class mg12_pazle_parts : GameElement {
	[SerializeField] private int m_index = -1;
	[SerializeField] private bool m_rotateable;
	/// <summary>
	/// Sides water leaves by when it enters from top; an empty array, or one holding only none,
	/// means there is no way in from that side.
	/// </summary>
	[SerializeField] private Orientation[] m_goToFromTop;
	[SerializeField] private Orientation[] m_goToFromButtom;
	[SerializeField] private Orientation[] m_goToFromLeft;
	[SerializeField] private Orientation[] m_goToFromRight;
	/// <summary>
	/// Entry side given to a starting cap when the flow is reset; it is used only when
	/// m_isStartingCap is set.
	/// </summary>
	[SerializeField] private Orientation m_startEntering = Orientation.none;
	[SerializeField] private bool m_isStartingCap;
	[SerializeField] private List<mg12_pazle_parts_anim> m_animControllers;
	[SerializeField] private float m_winAngle;
	[SerializeField] private bool m_isLinear;

	public enum Orientation{
		top,
		buttom,
		left,
		right,
		center,
		none

	}
	/// <summary>
	/// True while the rotate animation runs, so further clicks are ignored until it ends.
	/// </summary>
	private bool m_isRotation = false;
	public System.Action onRotAnimEnd;

	public Point posOnField = new Point(-1,-1);
	/// <summary>
	/// Filled by ReInitEnterWays and by the board as water arrives; nothing in this class clears
	/// it.
	/// </summary>
	[HideInInspector]public List<Orientation> enterdDir = new List<Orientation>();

	#region public properties
	public float winAngle{
		get{
			return m_winAngle;
		}
	}

	public bool isLinear{
		get{
			return m_isLinear;
		}
	}

	public Orientation startEntering{
		get{
			if(m_isStartingCap){return m_startEntering;}return Orientation.none;
		}
	}

	public Orientation[] FlowToFromTop{
		get{
			return m_goToFromTop;
		}
	}
	public Orientation[] FlowToFromButtom{
		get{
			return m_goToFromButtom;
		}
	}
	public Orientation[] FlowToFromLeft{
		get{
			return m_goToFromLeft;
		}
	}
	public Orientation[] FlowToFromRight{
		get{
			return m_goToFromRight;
		}
	}
	public Sprite selfSprite{
		get{
			return GetComponent<Sprite>();
		}
	}
	public int index{
		get{
			return m_index;
		}
		set{
			m_index = value;
		}
	}
	public bool isRotateable{
		get{
			return m_rotateable;
		}
	}
	public bool isStartingCap{
		get{
			return m_isStartingCap;
		}
	}
	#endregion

	public override void Awake() { base.Awake();}

	#region overrided methods
	
	//Method that is executed when the scene starts.
	public void Start() {
		// A part without a Sprite component takes no clicks.
		if (selfSprite != null) {
			selfSprite.onMouseClick = delegate(MouseResponder a) {
				RotatePart();
			};
		}
	}
	#endregion

	/// <summary>
	/// Rotates the part.
	/// </summary>
	public void RotatePart(){
		// The flow tables change at once, before the 0.3-second, 90-degree turn animation.
		// onRotAnimEnd fires only when the turn ends, which is when the board checks angles.
		if(m_rotateable && selfSprite != null){
			if (!m_isRotation) { 
				m_isRotation = true;
				RotateWay();
				selfSprite.RunAction(Actions.Sequence.Create(
					Actions.RotateBy.Create(0.3f, 90),
					Actions.CallFunc.Create(delegate() {
						m_isRotation = false;
						if (onRotAnimEnd != null) {onRotAnimEnd();}
					})
				));
			}
		}
	}
	
	/// <summary>
	/// Makes the same table change as RotatePart, plus an instant 90-degree z turn of the sprite;
	/// the board uses this to scramble the parts.
	/// </summary>
	public void RotateWithoutAnim(){
		if(m_rotateable){
			RotateWay();
			Vector3 _newRot = selfSprite.transform.localEulerAngles;
			_newRot.z += 90;
			selfSprite.transform.localEulerAngles = _newRot;
		}
	}
	/// <summary>
	/// Hide this capainer.
	/// </summary>
	public void Hide(){
		if(selfSprite != null){selfSprite.Hide();}
	}

	/// <summary>
	/// Show this capainer.
	/// </summary>
	public void Show(){
		if(selfSprite != null){selfSprite.Show();}
	}

	/// <summary>
	/// Determines whether this instance can go the specified dirrect tDirs tExeptDir.
	/// </summary>
	/// <returns><c>true</c> if this instance is can go the specified dirrect tDirs tExeptDir; otherwise, <c>false</c>.</returns>
	/// <param name="tDirs">T dirs.</param>
	/// <param name="tExeptDir">T exept dir.</param>
	public bool IsCanGo(Orientation[] tDirs, Orientation tExeptDir){
		// Returns true if any listed side differs from tExeptDir; an empty array gives false. With
		// none as the exception, a table holding only none counts as closed.
		if(tDirs.Length > 0){
			if (tDirs.Length == 1) {
				if(tDirs[0] != tExeptDir){return true;}
			} else {
				foreach (Orientation ort in tDirs) {
					if(ort != tExeptDir){return true;}
				}
			}
		}else{return false;}
		return false;
	}

	/// <summary>
	/// Asks whether water entering from tDir has any exit; center and none are never valid entries.
	/// </summary>
	public bool CanEnterByDir(Orientation tDir){
		switch(tDir){
			case Orientation.buttom:
				return IsCanGo(FlowToFromButtom, Orientation.none);
			case Orientation.left:
				return IsCanGo(FlowToFromLeft, Orientation.none);
			case Orientation.right:
				return IsCanGo(FlowToFromRight, Orientation.none);
			case Orientation.top:
				return IsCanGo(FlowToFromTop, Orientation.none);
			default:
				return false;
			}
	}

	public Orientation[] GetFlowOutDirs(Orientation tEnterDir){
		switch(tEnterDir){
			case Orientation.buttom:
				return FlowToFromButtom;
			case Orientation.left:
				return FlowToFromLeft;
			case Orientation.right:
				return FlowToFromRight;
			case Orientation.top:
				return FlowToFromTop;
			default:
				return null;
		}
	}

	/// <summary>
	/// Only controllers not yet played start: one whose flowFrom is tFrom plays with true, and one
	/// whose flowTo is tFrom plays with false. StopAllAnim resets isPlayed so they can run again.
	/// </summary>
	public void PlayAnim(Orientation tFrom, Orientation tTo){
		foreach (mg12_pazle_parts_anim pAnim in m_animControllers) {
			if (!pAnim.isPlayed) {
				if(pAnim.flowFrom == tFrom){pAnim.PlayAnim(true);}
				if(pAnim.flowTo == tFrom){pAnim.PlayAnim(false);}
			}
		}
	}

	/// <summary>
	/// Stops the animation.
	/// </summary>
	public void StopAllAnim(){
		foreach (mg12_pazle_parts_anim pAnim in m_animControllers) {
			pAnim.StopAnim();
			pAnim.isPlayed = false;
		}
	}

	/// <summary>
	/// Res the init enter ways.
	/// </summary>
	public void ReInitEnterWays(){
		if(m_isStartingCap){enterdDir.Add(m_startEntering);}
	}

	/// <summary>
	/// Movings the next.
	/// </summary>
	/// <returns>The next.</returns>
	/// <param name="tOrient">T orient.</param>
	public Orientation MovingNext(Orientation tOrient){
		// Quarter-turn side mapping used by rotation: top goes to left, left to buttom, buttom to
		// right and right to top, while center and none stay.
		switch(tOrient){
			case Orientation.buttom:	return Orientation.right;
			case Orientation.center:	return Orientation.center;
			case Orientation.left:		return Orientation.buttom;
			case Orientation.none:		return Orientation.none;
			case Orientation.right:		return Orientation.top;
			case Orientation.top:		return Orientation.left;
			default:					return Orientation.none;
		}
	}

	/// <summary>
	/// Movings the waysNext.
	/// </summary>
	/// <returns>The waysNext.</returns>
	/// <param name="tWays">T ways.</param>
	public Orientation[] MovingWaysNext(Orientation[] tWays){
		// Rewrites the given array in place and returns that same array.
		Orientation[] _returningArr = tWays;
		for (int i = 0; i < _returningArr.Length; i++) {
			_returningArr[i] = MovingNext(_returningArr[i]);
		}
		return _returningArr;
	}


	/// <summary>
	/// Rotates the way.
	/// </summary>
	public void RotateWay(){
		// Plays the rotate sound through the Scene component on Root, so the part must sit under
		// an object that has one.
		Root.GetComponent<Scene>().PlaySound("12/12_mg_secret_action", false);
		// The four tables move round one step, then every side inside them is remapped by
		// MovingNext, so entry sides and exit sides turn together. Example: a straight piece whose
		// top leads to buttom ends up with left leading to right.
		Orientation[] tempTop = m_goToFromTop;
		m_goToFromTop = m_goToFromRight;
		m_goToFromRight = m_goToFromButtom;
		m_goToFromButtom = m_goToFromLeft;
		m_goToFromLeft = tempTop;
		
		m_goToFromTop = MovingWaysNext(m_goToFromTop);
		m_goToFromButtom = MovingWaysNext(m_goToFromButtom);
		m_goToFromLeft = MovingWaysNext(m_goToFromLeft);
		m_goToFromRight = MovingWaysNext(m_goToFromRight);
	}
}
