/*
 * Pipe puzzle board: Start snaps every part onto a grid cell and records the part's index in that
 * cell. After each rotation animation the board checks whether all parts sit at their win angles.
 * If they do, input is locked and water spreads breadth-first from the starting parts, one round
 * per timer tick, using each part's flow tables and the neighbour lookup. Each part-and-ends pair
 * is recorded once as a BlockedWay, which keeps the spread finite. When no candidates remain,
 * IsWin checks that every rotatable or starting part was reached and, if so, runs the win
 * animation and its callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using MG_Tools;


public class mg12_pazle : GameElement {

	[SerializeField] private int m_index = -1;
	/// <summary>
	/// List order defines each part's index, which InitCaps writes into the field cells.
	/// </summary>
	[SerializeField] private List<mg12_pazle_parts> m_parts;
	[SerializeField] private MG_Tools.Field_component m_fieldComponent;

	[SerializeField] private bool m_needHideAfterWin = true;

	/// <summary>
	/// Built in Start from m_fieldComponent; each cell holds the index of the part snapped onto it.
	/// </summary>
	private GassField m_field;


	//Вызывается при старте эффекта выигрыша
	public System.Action<mg12_pazle> onStartWinAnim;
	//Вызывается по окончании эффекта выигрыша
	public System.Action<mg12_pazle> onEndWinAnim;


	#region public properties
	public int index{
		get{
			return m_index;
		}
	}
	public Sprite selfSprite{
		get{
			return GetComponent<Sprite>();
		}
	}
	#endregion

	/// <summary>
	/// Finds the index of the cap by.
	/// </summary>
	/// <returns>The cap by index.</returns>
	/// <param name="tIndex">T index.</param>
	public mg12_pazle_parts FindeCapByIndex(int tIndex){
		return m_parts.Find(delegate(mg12_pazle_parts cap) {
			return cap.index == tIndex;
		});
	}

	/// <summary>
	/// Finds the cap by position on the field.
	/// </summary>
	/// <returns>The cap by position.</returns>
	/// <param name="tPos">T pos.</param>
	public mg12_pazle_parts FindeCapByPos(Point tPos){
		// Reads the index stored in the cell, then finds the part with that index, so it depends
		// on InitCaps having filled the field.
		return FindeCapByIndex(m_field[tPos]);
	}

	/// <summary>
	/// Returns the neighbour on the t_dir side of t_firstCap, but only if that cell is inside the
	/// field and the neighbour has an exit when entered from the facing side. y grows toward
	/// buttom, so buttom checks y + 1 and top checks y - 1. Example: a part at (2,0) asked for top
	/// gets null without any lookup.
	/// </summary>
	public mg12_pazle_parts FindeNextCapByDir(mg12_pazle_parts t_firstCap, mg12_pazle_parts.Orientation t_dir){
		Point _cap_pos = t_firstCap.posOnField;

		switch(t_dir){
		case mg12_pazle_parts.Orientation.buttom:
			if(_cap_pos.y < (m_field.height - 1)){
				mg12_pazle_parts _cap_find = FindeCapByPos(new Point(_cap_pos.x, _cap_pos.y + 1));
				if(_cap_find.CanEnterByDir(EnterTo(mg12_pazle_parts.Orientation.buttom))){return _cap_find;}
			}
			break;
		case mg12_pazle_parts.Orientation.left:
			if(_cap_pos.x > 0){
				mg12_pazle_parts _cap_find = FindeCapByPos(new Point(_cap_pos.x - 1, _cap_pos.y));
				if(_cap_find.CanEnterByDir(EnterTo(mg12_pazle_parts.Orientation.left))){return _cap_find;}
			}
			break;
		case mg12_pazle_parts.Orientation.right:
			if(_cap_pos.x < (m_field.width - 1)){
				mg12_pazle_parts _cap_find = FindeCapByPos(new Point(_cap_pos.x + 1, _cap_pos.y));
				if(_cap_find.CanEnterByDir(EnterTo(mg12_pazle_parts.Orientation.right))){return _cap_find;}
			}
			break;
		case mg12_pazle_parts.Orientation.top:
			if(_cap_pos.y > 0){
				mg12_pazle_parts _cap_find = FindeCapByPos(new Point(_cap_pos.x, _cap_pos.y - 1));
				if(_cap_find.CanEnterByDir(EnterTo(mg12_pazle_parts.Orientation.top))){return _cap_find;}
			}
			break;
		case mg12_pazle_parts.Orientation.none:
			return null;
		default:return null;
		}
		return null;
	}

	/// <summary>
	/// Determines the side for a new flow
	/// </summary>
	/// <returns>Orintations to new flow</returns>
	/// <param name="tGetOut">orintation of the current flow</param>
	public mg12_pazle_parts.Orientation EnterTo(mg12_pazle_parts.Orientation tGetOut){
		switch(tGetOut){
		case mg12_pazle_parts.Orientation.buttom:return mg12_pazle_parts.Orientation.top;
		case mg12_pazle_parts.Orientation.left:	return mg12_pazle_parts.Orientation.right;
		case mg12_pazle_parts.Orientation.right:return mg12_pazle_parts.Orientation.left;
		case mg12_pazle_parts.Orientation.top:	return mg12_pazle_parts.Orientation.buttom;
		default:return mg12_pazle_parts.Orientation.none;
		}
	}

	/// <summary>
	/// Every rotatable or starting part must appear as the cap of at least one recorded BlockedWay,
	/// meaning water passed through it. A true result also starts HidengAnim, and FlowNext's final
	/// Debug.Log call is what runs this check.
	/// </summary>
	public bool IsWin(){
		List<mg12_pazle_parts> t_parts = m_parts.FindAll(delegate(mg12_pazle_parts p) {
			return p.isRotateable || p.isStartingCap;
		});
		foreach (mg12_pazle_parts part in t_parts) {
			if(m_blockedWay.FindIndex(delegate(BlockedWay b) {
				return b.cap == part;
			}) < 0){return false;}
		}
		HidengAnim();
		return true;
	}

	/// <summary>
	/// One passage of water through a part between two of its sides.
	/// </summary>
	public class BlockedWay{
		private mg12_pazle_parts m_cap;
		private mg12_pazle_parts.Orientation m_firstEnd = mg12_pazle_parts.Orientation.none;
		private mg12_pazle_parts.Orientation m_secondEnd = mg12_pazle_parts.Orientation.none;

		public BlockedWay(mg12_pazle_parts t_cap, mg12_pazle_parts.Orientation t_firstEnd, mg12_pazle_parts.Orientation t_secondEnd){
			m_cap = t_cap;
			m_firstEnd = t_firstEnd;
			m_secondEnd = t_secondEnd;
		}

		#region public properties
		public mg12_pazle_parts cap{
			get{return m_cap;}
		}
		public mg12_pazle_parts.Orientation firstEnd{
			get{return m_firstEnd;}
		}
		public mg12_pazle_parts.Orientation secondEnd{
			get{return m_secondEnd;}
		}
		#endregion

		/// <summary>
		/// The two ends compare unordered, so (part, top, right) equals (part, right, top).
		/// List.Contains in FlowNext relies on this to treat a passage run in either direction as
		/// already done.
		/// </summary>
		public override bool Equals(object obj) {
			BlockedWay _guest = (BlockedWay)obj;
			if(!ReferenceEquals(_guest, null)){
				if ((m_cap == _guest.cap)&&(m_firstEnd == _guest.firstEnd)&&(m_secondEnd == _guest.secondEnd)) {return true;}
				if ((m_cap == _guest.cap)&&(m_secondEnd == _guest.firstEnd)&&(m_firstEnd == _guest.secondEnd)) {return true;}
			}
			return false;
		}

		/// <summary>
		/// Either operand being null gives false, even when both are null.
		/// </summary>
		public static bool operator == (BlockedWay tFirstBlockedWay , BlockedWay tSecondBlockedWay){
			if (ReferenceEquals(tFirstBlockedWay, null) || (ReferenceEquals(tSecondBlockedWay, null))){return false;}
			return tFirstBlockedWay.Equals(tSecondBlockedWay);
		}
		public static bool operator != (BlockedWay tFirstBlockedWay , BlockedWay tSecondBlockedWay){
			if (ReferenceEquals(tFirstBlockedWay, null) || (ReferenceEquals(tSecondBlockedWay, null))){return true;}
			return !tFirstBlockedWay.Equals(tSecondBlockedWay);	
		}
	}

	/// <summary>
	/// Exposes Field_matrix's m_map so the board can read or replace the whole cell map.
	/// </summary>
	public class GassField:Field_matrix{
		#region public properties
		public int[,] usingMap{
			get{
				return m_map;
			}
			set{
				m_map =value;
			}
		}
		#endregion
	}

	public override void Awake() { base.Awake();}

	/// <summary>
	/// Adds the angle and wraps once past 360: 270 + 180 = 450 becomes 90.
	/// </summary>
	public float AltAngle(float tCurrAngle, float tAltAngle){
		tCurrAngle += tAltAngle;
		if (tCurrAngle >= 360){tCurrAngle -= 360f;}
		return tCurrAngle;
	}

	/// <summary>
	/// A linear part passes at its win angle or at that angle plus 180, while every other part must
	/// match winAngle itself. Both are compared through IsSame with 5.
	/// </summary>
	public bool IsWinAngles(){
		foreach (mg12_pazle_parts part in m_parts) {
			if (part.isLinear) {
				if (!MG_Tool_Functions.IsSame(part.transform.eulerAngles.z, part.winAngle, 5)) {
					if (!MG_Tool_Functions.IsSame(part.transform.eulerAngles.z, AltAngle(part.winAngle, 180f), 5)) { 
						return false;
					}
				} 
			} else {
				if (!MG_Tool_Functions.IsSame(part.transform.eulerAngles.z, part.winAngle, 5)) { 
					return false;
				}
			}
		}
		return true;
	}

	#region overrided methods
	
	//Method that is executed when the scene starts.
	public void Start() {
		// Order matters: the field must be filled from the component before InitCaps writes part
		// indices into it. ResetWater, called inside InitCaps, must give starting parts their
		// entry side before they become the first candidates.
		m_field = new GassField();
		m_fieldComponent.ReInit();
		m_field.InitByOtherField(m_fieldComponent);
		InitCaps();
		foreach (mg12_pazle_parts part in m_parts) {
			if (part.isStartingCap) {
				m_candidatesList.Add(part);
			}
		}
		foreach (mg12_pazle_parts part in m_parts) {
			// Each finished rotation re-checks all angles. On a full match, every part and its
			// sprite stops taking clicks so the board cannot change while water flows.
			part.onRotAnimEnd = delegate() {
				if (IsWinAngles()) {
					foreach (mg12_pazle_parts prt in m_parts) {
						prt.ignoreMouse = true;
						if(prt.selfSprite != null){prt.selfSprite.ignoreMouse = true;}	
					}
					StartWaterFlow();
				}
			};
		}
	}

	public void Hide() {
		foreach (mg12_pazle_parts part in m_parts) {
			part.Hide();
		}
		selfSprite.Hide();
	}

	public void Show() {
		foreach (mg12_pazle_parts part in m_parts) {
			part.Show();
		}
		selfSprite.Show();
	}
	#endregion

	/// <summary>
	/// Parts to process in the next FlowNext round; each carries the sides it was entered from in
	/// enterdDir.
	/// </summary>
	private List<mg12_pazle_parts> m_candidatesList = new List<mg12_pazle_parts>();
	
	/// <summary>
	/// Resets the water.
	/// </summary>
	public void ResetWater(){
		foreach (mg12_pazle_parts part in m_parts) {
			part.ReInitEnterWays();
		}
	}

	/// <summary>
	/// Every passage already flowed through; FlowNext uses it to stop repeats and IsWin reads it.
	/// </summary>
	private List<BlockedWay> m_blockedWay = new List<BlockedWay>();

	public void StartWaterFlow(){
		// The first round runs after 0.1 seconds; later rounds follow 0.6 seconds apart.
		AddTimer(0.1f, delegate(Timer timer) {
			FlowNext();
		});
	}

	/// <summary>
	/// Flows the next.
	/// </summary>
	public void FlowNext(){
		// For each candidate, every entered side is paired with every exit its table allows, and
		// animation plays for each pair. Only a passage not yet recorded is recorded and pushes
		// the water on, adding the neighbour together with its entry side. Example: a part entered
		// from top whose table gives right passes left into the enterdDir of the part to its
		// right, which joins the next round.
		List<mg12_pazle_parts> _candidatesListNext = new List<mg12_pazle_parts>();
		foreach (mg12_pazle_parts part in m_candidatesList) {
			foreach (mg12_pazle_parts.Orientation enterDir in part.enterdDir) {
				foreach (mg12_pazle_parts.Orientation movingDir in part.GetFlowOutDirs(enterDir)) {
					part.PlayAnim(enterDir, movingDir);
					part.PlayAnim(movingDir, enterDir);
					BlockedWay _blokedWay = new BlockedWay(part, enterDir, movingDir);
					if(!m_blockedWay.Contains(_blokedWay)){
						m_blockedWay.Add(_blokedWay);
						mg12_pazle_parts _capForEntering = FindeNextCapByDir(part, movingDir);
						if (_capForEntering != null) {
							_capForEntering.enterdDir.Add(EnterTo(movingDir));
							_candidatesListNext.Add(_capForEntering);
						}
					}
				}				
			}
		}
		// An empty next round means the water has stopped, so the win check runs.
		m_candidatesList.Clear();
		m_candidatesList.AddRange(_candidatesListNext);
		if(m_candidatesList.Count > 0){
			AddTimer(0.6f, delegate(Timer timer) {
				FlowNext();
			});
		}else{
			Debug.Log("Stop");
			Debug.Log (IsWin());
		}
	}

	public override void DoUpdate(float timeDelta) {
		base.DoUpdate(timeDelta);
	}
	
	
	#region public methods
	/// <summary>
	/// Indices follow list order. Each part is snapped to the nearest cell centre, keeping its own
	/// z, and its index is stored in that cell; if two parts land in one cell, the later index
	/// stays.
	/// </summary>
	public void InitCaps(){
		for(int i = 0; i < m_parts.Count; i++){
			m_parts[i].index = i;
			m_parts[i].posOnField = m_field.GetCoordByCenter(m_parts[i].transform.position);
			Vector3 _newCapPose = m_field.GetNearestPos(m_parts[i].posOnField);
			_newCapPose.z = m_parts[i].transform.position.z;
			m_parts[i].transform.position = _newCapPose;
			m_field[m_parts[i].posOnField] = m_parts[i].index;
		}
		ResetWater();
	}
	
	public void HidengAnim(){
		// After 2 seconds onStartWinAnim fires. With m_needHideAfterWin set, the board slides 900
		// units down over 0.6 seconds before onEndWinAnim; otherwise onEndWinAnim fires at once.
		AddTimer(2, delegate(Timer t) {
			if(onStartWinAnim != null){onStartWinAnim(this);}
			if(m_needHideAfterWin){
				RunAction(Actions.Sequence.Create(
					Actions.MoveBy.Create(0.6f, new Vector3(0,0-900,0)),
					Actions.CallFunc.Create(delegate() {
						if(onEndWinAnim != null){onEndWinAnim(this);}
					})
				));
			}else{
				if(onEndWinAnim != null){onEndWinAnim(this);}
			}
		});
	}
	#endregion

	/// <summary>
	/// Randoming the caps
	/// </summary>
	public void Randoming(){
		// Turns each part Randomizer.Int(0,3) quarter steps without animation, updating its flow
		// tables together with the sprite. The part whose index is 13 is left as it is, and
		// non-rotatable parts ignore the call.
		foreach (mg12_pazle_parts cap in m_parts) {
			if(cap.index == 13){continue;}
			int rndEvents = Randomizer.Int(0,3);
			for (int i = 0;i < rndEvents; i++) {
				cap.RotateWithoutAnim();
			}
		}
	}

	public void Blocking(){
	}

	public void Unblocking(){

	}
}
