/*
 * Gives each gear sprite a radius for mesh detection, a circumference for the gear ratio, and the
 * parent and beside lists the scene fills when it rebuilds the mesh graph. Rotation computes the
 * gear's angle and applies it as the z rotation. A gear that is not a pinion and has a parent
 * takes the first parent's angle times that parent's circumference divided by its own; any other
 * gear keeps its stored angle. SetBeside and SetParent refuse the gear itself, duplicates, and any
 * gear already in the other list.
 */
using UnityEngine;
using System.Collections.Generic;

public class thief_32_gear : MonoBehaviourEx {
	[SerializeField]
	float m_angle = 0;

	public float angle{
		get{
			return m_angle;
		}
		set{
			m_angle = value;
		}
	}

	[SerializeField]
	float m_radius;
	[SerializeField]
	float m_fullRaduis;
	[SerializeField]
	bool m_manualRadius;
    public float m_circle;

	[SerializeField]
	bool m_pinionGear;

	public virtual void Awake(){
		m_selfSprite = gameObject.GetComponent<Sprite>();
		if(!m_manualRadius){
			// Radius defaults to half the sprite width. m_circle uses m_fullRaduis instead, and is
			// left unchanged when m_radius is 0.
			m_radius = m_selfSprite.width/2;
		}
		if(m_radius!=0){
			m_circle = 2*Mathf.PI*m_fullRaduis;
		}
	}
	
	public float radius{
		get{
			return m_radius;
		}
	}

	public void Rotation(){
		m_angle = SetAngle();
		m_selfSprite.transform.eulerAngles = new Vector3(0, 0, m_angle);
	}

	[SerializeField]
	ActiveZone m_curent;


	[SerializeField]
	List<Sprite>m_beside = new List<Sprite>();
	[SerializeField]
	List<Sprite>m_parent = new List<Sprite>();

	Sprite m_selfSprite;

	public void SetBeside(Sprite gear){
		if(gear != m_selfSprite){
			bool flag = true;
			foreach(Sprite s in m_parent){
				if(gear == s){
					flag = false;
					break;
				}
			}
			foreach(Sprite g in m_beside){
				if(gear == g){
					flag =false;
					break;
				}
			}
			if(flag){
				m_beside.Add(gear);
			}
		}
	}

	public void ClearBeside(){
		m_beside.Clear();
	}

	public void ClearParent(){
		m_parent.Clear();
	}

	public void SetParent(Sprite p){
		if(p != m_selfSprite){
			bool flag = true;
			foreach(Sprite s in m_beside){
				if(p == s){
					flag = false;
					break;
				}
			}
			foreach(Sprite g in m_parent){
				if(p == g){
					flag =false;
					break;
				}
			}
			if(flag){
				m_parent.Add(p);
			}
		}
	}

	float SetAngle(){
		if(!m_pinionGear && m_parent != null && m_parent.Count > 0){
			// Example: a parent with circumference 2π·60 at angle 45 turns a gear with
			// circumference 2π·30 to 90. The sign is not flipped.
			return (m_parent[0].angle * m_parent[0].GetComponent<thief_32_gear>().m_circle) / m_circle;
		}else{
			return m_angle;
		}
	}

	public List<Sprite> beside{
		get{
			return m_beside;
		}
	}

	public List<Sprite> parent {
		get{
			return m_parent;
		}
	}

	public ActiveZone curentPos{
		get{
			return m_curent;
		}
		set{
			m_curent = value;
		}
	}
}
