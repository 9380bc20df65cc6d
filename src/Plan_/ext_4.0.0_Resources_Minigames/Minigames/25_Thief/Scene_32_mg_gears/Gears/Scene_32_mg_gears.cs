/*
 * Runs a gear-placement puzzle. Once the gears tool is applied, the player drags gears between
 * cells and turns a lever that drives gear 1, and through meshing the other gears. Start scatters
 * every gear except gear_02 and gear_03 into random free cells. Each drop either fills an empty
 * cell or swaps with the gear already there, and the mesh graph is then cleared and rebuilt
 * outward from m_gear_1. Each lever drag sets gear 1's angle and calls Rotation on every gear, so
 * angles flow down the parent links. Once m_gears[7] and m_gears[8] both have a nonzero angle, the
 * lever's unwrapped turn is summed; going past 360 degrees one way or 350 the other plays the rope
 * animation and completes the scene.
 */
using UnityEngine;
using System.Collections.Generic;


public class scene_32_mg_gears : MinigameScene
{
	[SerializeField]
	ActiveZone m_zone_click;
	[SerializeField]
	Sprite m_lever;
	[SerializeField]
	Sprite m_gear_1;
	[SerializeField]
	Sprite[]m_gears;
	[SerializeField]
	ActiveZone[] m_cels;
	[SerializeField]
	Sprite[] m_rope;
	[SerializeField]
	Sprite m_rope_1;
	[SerializeField]
	ActiveZone m_zone;
	[SerializeField]
	bool m_flag;
	[SerializeField]
	List<ActiveZone> m_winpos;

	float rewaind;

	[SerializeField]
	CompositionSequence m_animRope;

	int m_point = 360;
	Vector2 m_start;
	Vector2 m_oldPos; 
	int m_count;
	bool m_isWin;
	public override void Awake(){
		base.Awake();
		m_returnLocationID = "32_kinder_jail";
		// Hides every gear not named gear_02 or gear_03, then shows indices 2 and 4 again;
		// ShowGears later reveals the hidden ones.
		HideGears();
		m_animRope.Stop();
	}

	public override void Start(){
		base.Start();
		readyToPlay = false;
		UpdateMusicAtmosplere();
		// m_count is still 0 here, so SetStartPos walks the whole array from the first gear; the
		// rope count assigned next overwrites the 0 it leaves behind.
		SetStartPos(m_gears);
		SetParentAndBisade(m_gear_1);
		m_count = m_rope.Length - 1;
		GenericPanel<InventoryPanel>.Show();
		GenericPanel<MinigamePanel>.Hide();
		// The callback enables play and reveals the gears. The apply sound plays only when
		// task.complete is false, and Game wires the mouse handlers only if the puzzle is not
		// already won.
		AddApplyToolTask ("27_gears", m_zone, delegate(Task task) {
			readyToPlay = true;
			if(!task.complete){ 
				PlaySound(m_sounds["apply_tool"], false);
			}
			m_zone.Hide();
			GenericPanel<InventoryPanel>.Hide();
			GenericPanel<MinigamePanel>.Show();
			ShowGears();
			if(!m_isWin){
				ShowTip("32_mg_gears_on_start");
				Game();
			}
		}, "32_mg_gears_click_without_gears", false);
	}


	/// <summary>
	/// Depth-first. Any gear whose centre distance matches the sum of the two radii
	/// (MathHelper.IsSame, tolerance argument 10) becomes a beside child of curent and records
	/// curent as its parent. For example, radii 40 and 60 mesh at a distance of about 100.
	/// SetBeside and SetParent reject a gear already linked the other way, so the reverse pair
	/// found when recursing into a child is dropped.
	/// </summary>
	void SetParentAndBisade(Sprite curent){
		foreach(Sprite g in m_gears){
			Debug.Log(curent.name + " -> " + g.name + " = " + Vector2.Distance(curent.globalPos, g.globalPos));
			if(MathHelper.IsSame(Vector2.Distance(curent.globalPos, g.globalPos), curent.GetComponent<thief_32_gear>().radius + g.GetComponent<thief_32_gear>().radius, 10f)){
				curent.GetComponent<thief_32_gear>().SetBeside(g);
				g.GetComponent<thief_32_gear>().SetParent(curent);
			}
		}
		if(curent.GetComponent<thief_32_gear>().beside.Count>0){
			foreach(Sprite g in curent.GetComponent<thief_32_gear>().beside){
				SetParentAndBisade(g);
			}
		}
	}

	/// <summary>
	/// Snaps the dragged gear to the first cell within 100 units. It returns false when no cell is
	/// that close, and the caller then puts the gear back at m_oldPos.
	/// </summary>
	bool ChekMove(Sprite curent){
		foreach(ActiveZone cel in m_cels){
			if(Vector2.Distance(curent.pos, cel.pos) < 100f){
				if(cel.GetComponent<thief_32_cel>().item == null){
					curent.GetComponent<thief_32_gear>().curentPos.GetComponent<thief_32_cel>().item = null;
					curent.pos = cel.pos;
					cel.GetComponent<thief_32_cel>().item = curent;
					curent.GetComponent<thief_32_gear>().curentPos = cel;
				}else{
					// Swap: the dragged gear takes the occupant's spot, the occupant moves to
					// m_oldPos (where the drag began), and both cell items and both curentPos
					// links are exchanged.
					curent.pos = cel.GetComponent<thief_32_cel>().item.pos;
					cel.GetComponent<thief_32_cel>().item.pos = m_oldPos;
					Sprite temp = cel.GetComponent<thief_32_cel>().item;
					ActiveZone temp2 = curent.GetComponent<thief_32_gear>().curentPos;
					cel.GetComponent<thief_32_cel>().item = curent;
					curent.GetComponent<thief_32_gear>().curentPos = cel;
					foreach(Sprite g in m_gears){
						if(g == temp){
							g.GetComponent<thief_32_gear>().curentPos = temp2;
						}
					}
					foreach(ActiveZone c in m_cels){
						if(c == temp2){
							c.GetComponent<thief_32_cel>().item = temp;
						}
					}
				}
				CleareParentAndBisade();
				SetParentAndBisade(m_gear_1);
				return true;
			}
		}
		return false;
	}

	void CleareParentAndBisade(){
		foreach(Sprite g in m_gears){
			g.GetComponent<thief_32_gear>().ClearBeside();
			g.GetComponent<thief_32_gear>().ClearParent();
		}
		m_gear_1.GetComponent<thief_32_gear>().ClearBeside();
	}


	/// <summary>
	/// Recursive. At index m_count, gear_02 and gear_03 are skipped. Any other gear retries random
	/// cells until it lands on an empty one, and only then does the index advance. Finishing resets
	/// m_count to 0.
	/// </summary>
	void SetStartPos(Sprite[] item){
		if(m_count <= m_gears.Length-1){
			if(item[m_count].name != "gear_02" && item[m_count].name != "gear_03"){
				int temp = Randomizer.Int(0, m_cels.Length - 1);
				if(m_cels[temp].GetComponent<thief_32_cel>().item == null){
					item[m_count].pos = m_cels[temp].pos;
					m_cels[temp].GetComponent<thief_32_cel>().item = item[m_count];
					item[m_count].GetComponent<thief_32_gear>().curentPos = m_cels[temp];
					m_count++;
					SetStartPos(item);
				}else{
					SetStartPos(item);
				}
			}else{
				m_count++;
				SetStartPos(item);
			}
		}else{
			m_count =0;
		}
	}

	void ResetAngle(){
		foreach(Sprite sp in m_gears){
			sp.GetComponent<thief_32_gear>().angle = 0;
		}
		m_gear_1.GetComponent<thief_32_gear>().angle = 0;
	
	}

	float m_prevAngle = 0;
	void Game(){
		m_zone_click.onMouseDown += delegate(MouseResponder r) {
			m_start = m_gear_1.transform.position;
			// temp and oldAngle are local to one press, so the required turn has to be made within
			// a single drag.
			float temp = 0;
			float oldAngle =  m_gear_1.transform.eulerAngles.z;
			App.TrackMouse(delegate(Vector2 v1) {
				if(!m_isWin){
					// Angle between the press-to-mouse vector and straight up, 0 to 180. It is
					// mirrored to 360 − f when the mouse is right of the gear, so f runs 0 to 360
					// counterclockwise from up.
					float f = Vector2.Angle(v1 - m_start, new Vector2(0f, 1f));
					Debug.Log(f);
					if(v1.x>m_start.x){
						f = 360 - f;
					}
					m_lever.transform.eulerAngles = new Vector3(0f, 0f, f);
					m_gear_1.GetComponent<thief_32_gear>().angle = f;
					m_gear_1.GetComponent<thief_32_gear>().Rotation();
					foreach(Sprite g in m_gears){
						g.GetComponent<thief_32_gear>().Rotation();
					}
					if(Mathf.Abs(f - m_prevAngle) > 5f){
						PlaySound(m_sounds["rotate"], false);
						m_prevAngle = f;
					}
					// Turning counts only once gears 7 and 8 are moving. ResetAngle on every
					// pickup zeroes their angles, so the chain has to drive them again.
					if(m_gears[7].GetComponent<thief_32_gear>().angle != 0 && m_gears[8].GetComponent<thief_32_gear>().angle != 0){
						float temp2 = (f - oldAngle);
						// Unwraps the jump across 0/360: moving from 355 to 5 gives −350, which is
						// corrected to +10.
						if (Mathf.Abs (temp2) > 300) {
							if (temp2 < 0) {
								temp2 += 360;
							} else {
								temp2 -= 360;
							}
						}
						temp += temp2;
						Debug.Log(temp);
						oldAngle = f;
						if(temp > m_point || temp < -350){
							m_animRope.Play();
							AddTimer(0.5f, delegate(Timer t) {
								m_animRope.Stop();
								m_isWin = true;
								m_flag = true;
								m_zone_click.onMouseDown = null;
								foreach(Sprite g in m_gears){
									g.onMouseDown = null;
								}
								OnComplete();
							});
							temp = 0;
						}
						if(temp< -360){
							temp = 0;
							m_point = 360;
						}
					}
				}
			}, delegate(Vector2 v2) {
				StopSound(m_sounds["rotate"]);
			});
		};

		foreach(Sprite g in m_gears){
			g.onMouseDown += delegate(MouseResponder r) {
				PlaySound(m_sounds["get_item"], false);
				ResetAngle();
				// Remembers the pickup spot, used for snapping back or as the swap partner's new
				// place, and shifts the gear by −100 in z during the drag; release undoes the
				// shift.
				m_oldPos = (r as Sprite).pos;
				(r as Sprite).z-= 100f;
				if(!m_isWin){
					App.TrackMouse(delegate(Vector2 v1) {
						(r as Sprite).pos = v1;
					}, delegate(Vector2 v2) {
						PlaySound(m_sounds["set_item"], false);
						if(!ChekMove(r as Sprite)){
							(r as Sprite).pos = m_oldPos;
						}
						CleareParentAndBisade();
						SetParentAndBisade(m_gear_1);
						(r as Sprite).z+=100f;
					});
				}
			};
		}

	}
	void HideGears(){
		foreach(Sprite g in m_gears){
			if(g.name != "gear_02" && g.name != "gear_03"){
				g.Hide();
			}
		}
		m_gears[2].Show();
		m_gears[4].Show();
	}

	void ShowGears(){
		foreach(Sprite g in m_gears){
			if(g.name != "gear_02" && g.name != "gear_03"){
				g.Show();
			}
		}
	}

	public override void OnSkip(){
		m_needReturnToParentLocationOnComplete = m_flag;
		// Places only the first seven gears on their winning positions, then rebuilds the mesh
		// graph so the new layout is used.
		for(int i= 0; i<7; i++){
			m_gears[i].pos = m_winpos[i].pos;
		}
		CleareParentAndBisade();
		SetParentAndBisade(m_gear_1);
		m_flag = true;
		base.OnSkip();
	}

	public override void OnComplete(){
		m_needReturnToParentLocationOnComplete = m_flag;
		base.OnComplete();
	}
}
