/*
 * Drives a draggable three-bone arm. Start measures the bone lengths from the initial node
 * positions. While dragging, DoUpdate moves the drag zone toward the mouse within a clamped
 * rectangle, and then either sets the two joint angles by the law of cosines or, when the target
 * is out of reach, shifts the whole element. On release the element and zone move back to their
 * start positions, and polling ends the drag once the zone is near m_layerEnd. The m_activation
 * window makes Deactivate ignore mouse-ups shortly after a press on an inactive arm.
 */
using UnityEngine;
using System;

public class SinglewayNib : GameElement {
	[SerializeField]
	float m_timeToGoHome = 1f;
	[SerializeField]
	GameElement m_node1;
	[SerializeField]
	GameElement m_node2;
	[SerializeField]
	GameElement m_node3;
	[SerializeField]
	ActiveZone m_zoneDrag;
	[SerializeField]
	Spring m_smallSpring;
	[SerializeField]
	Spring m_bigSpring;
	[SerializeField]
	Sprite m_layerEnd;
	[SerializeField]
	Sprite m_layerSandAnim;
	[SerializeField]
	float m_activationTime=0.2f;

	float m_bone1Length;
	float m_bone2Length;
	float m_bone3Length;
	Vector3 m_node3StartPosition=Vector3.zero;
	Vector3 m_startPos=Vector3.zero;
	float m_normalZ;
	bool m_dragInProgess;
	bool m_dragElementGoHome;


	bool m_activation;


	public event Action<SinglewayNib> OnActivate;
	public event Action<SinglewayNib> OnDeactivate;

	public virtual void Start () {
		EndRotationEnabled = false;
		m_layerSandAnim.Hide();
		m_layerSandAnim.StopAnimation();
		m_smallSpring.UpdateSpring ();
		m_bigSpring.UpdateSpring ();
		m_startPos=transform.position;
		m_bone1Length=Vector2.Distance (globalPos,m_node1.globalPos);
		m_bone2Length=Vector2.Distance (m_node1.globalPos,m_node2.globalPos);
		m_bone3Length=Vector2.Distance (m_node2.globalPos,m_node3.globalPos);
		m_node3StartPosition=m_zoneDrag.transform.position;
		// A press on an idle arm opens a window of m_activationTime during which Deactivate does
		// nothing.
		m_zoneDrag.onMouseDown+=(resp)=>{
			if(!IsActive)
			{
				m_activation=true; 
				AddTimer(    m_activationTime,(t)=>{m_activation=false;}      );
			}
		};
		m_zoneDrag.onMouseClick+=Activate;
		m_zoneDrag.onMouseUp += Deactivate;
		m_zoneDrag.onMouseEnter+=(resp)=>{
			if(!IsActive)
				App.PushCursor(Cursor.Type.HandAnimated);
		};
		m_normalZ=m_zoneDrag.transform.position.z;
	}
	public override void DoUpdate (float timeDelta) {
		base.DoUpdate (timeDelta);
		if(m_dragInProgess)
		{
			if(App.currentCursor!=Cursor.Type.Hand && !GoingToHome)
			{
				App.PushCursor(Cursor.Type.Hand);
			}
			else if(App.currentCursor!=Cursor.Type.Default&&GoingToHome)
				App.PushCursor(Cursor.Type.Default);
			if(!m_dragElementGoHome)
			{
				Vector2 buf=Vector2.zero;
				// While following the mouse, the end point is kept within x 400–1560 and y
				// 260–1000. While returning home, the lower x limit is 450.
				buf.x=Mathf.Clamp(App.mousePosition2D.x,400f,1560f);
				buf.y=Mathf.Clamp(App.mousePosition2D.y,260f,1000f);
				m_zoneDrag.globalPos=buf;
			}
			else
			{
				Vector2 buf=Vector2.zero;
				buf.x=Mathf.Clamp(m_zoneDrag.globalPos.x,450f,1560f);
				buf.y=Mathf.Clamp(m_zoneDrag.globalPos.y,260f,1000f);
				m_zoneDrag.globalPos=buf;
			}
			Vector2 first = globalPos;
			Vector2 fourth = m_zoneDrag.globalPos;
			Vector2 third = m_node2.globalPos;
			Vector2 second = m_node1.globalPos;
			// Here a is the middle bone, b the end bone, and connection the distance from node1 to
			// the target.
			float connection = Vector2.Distance (second,fourth);
			float a = m_bone2Length;
			float b = m_bone3Length;
			float d = m_bone1Length;
			float connection2=Vector2.Distance(first,fourth);
			if(connection<a+b)
			{
				// Both angles come from the law of cosines, and 57.29578 converts radians to
				// degrees. For example, with a = b = connection = 100, both Acos arguments are
				// 0.5, so alpha = beta = 60°, and node2's angle becomes 240. If an argument leaves
				// [-1,1], Acos returns NaN and that joint keeps its previous angle.
				float newDoubleAlpha = Mathf.Acos ((float)((connection*connection+a*a-b*b)/(2*connection*a)));
				float newDoubleBeta = Mathf.Acos ((float)((a*a+b*b-connection*connection)/(2*a*b)));
				if (!float.IsNaN ((float)newDoubleBeta)) {
					newDoubleBeta = 180+newDoubleBeta*57.29578f;
					m_node2.angle = (float)newDoubleBeta;
				}
				if(!float.IsNaN((float)newDoubleAlpha)){
					m_node1.angle = MathHelper.GetAndleDeg(second,fourth)+(float)newDoubleAlpha*57.29578f;
				}
			}
			else
			{
				// When the target is out of reach, the base moves by the gap between the target
				// and node3. The vertical move is applied only if the new y is below 440;
				// otherwise only x changes.
				Vector2 deltaPosition=globalPos+m_zoneDrag.globalPos-m_node3.globalPos;
				if(deltaPosition.y<440f)
					globalPos=deltaPosition;
				else
					globalPos=new Vector2(deltaPosition.x,globalPos.y);	
			}
		}
		m_smallSpring.UpdateSpring ();
		m_bigSpring.UpdateSpring ();
	}
	/// <summary>
	/// Wiggles the end layer by ±15° every 0.125 s, flipping the sign each time. It keeps calling
	/// itself while the arm is dragged, not returning home, and the static EndRotationEnabled is
	/// true.
	/// </summary>
	public void RotateEnd(int angleFactor=-1)
	{
		if (m_dragInProgess && !m_dragElementGoHome && EndRotationEnabled) {
			m_layerEnd.RunAction(
				Actions.Sequence.Create(
					Actions.LocalRotateTo.Create(0.125f,angleFactor*15f),  
					Actions.CallFunc.Create(
						( )
						=>{
							RotateEnd(-angleFactor);
						}		
					)
				)
				);
		}
	}
	/// <summary>
	/// This is static, so it is shared by every nib, and each Start resets it to false.
	/// </summary>
	public static bool EndRotationEnabled{get;set;}
	public void PlaySandAnimation()
	{
		Debug.Log (m_layerSandAnim);
		m_layerSandAnim.PlayAnimation(ChangeType.StartToEnd).onFinish=()=>{ m_layerSandAnim.Hide();};
	}
	public bool IsActive
	{
		get 
		{ 
			return m_dragInProgess; 
		} 
	}
	public bool GoingToHome
	{
		get 
		{ 
			return m_dragElementGoHome; 
		} 
	}
	public void Activate(MouseResponder resp)
	{
		// Activation clears the mouse-down window and hides the drag zone for m_activationTime.
		if(!m_dragInProgess)
		{
			m_activation=false;
			m_dragInProgess = true;
			m_zoneDrag.Hide();
			AddTimer((float)m_activationTime,(t)=>
				{
					m_zoneDrag.Show();
				});
			if(OnActivate!=null)
				OnActivate(this);
		}

	}

	public void Deactivate(MouseResponder resp)
	{
		// Mouse-ups are ignored while the activation window is open or when the arm is not being
		// dragged.
		if(!m_activation)
		{
			if(IsActive)
			{
				App.PushCursor(Cursor.Type.Default);
				if(OnDeactivate!=null)
					OnDeactivate(this);
				m_dragElementGoHome=true;
				m_zoneDrag.Hide();
				RunAction(Actions.MoveTo.Create((float)m_timeToGoHome,m_startPos));
				m_zoneDrag.RunAction(Actions.Sequence.Create(Actions.MoveTo.Create((float)m_timeToGoHome,m_node3StartPosition),Actions.CallFunc.Create(ContinueGoHome)));
			}
		}
	}
	/// <summary>
	/// Checks every 0.2 s whether the drag zone is within 10 units of m_layerEnd. Only then does
	/// the drag state clear and the zone show again, and otherwise it schedules another check.
	/// </summary>
	void ContinueGoHome()
	{
		AddTimer(0.2f,
			(t)=>
			{
				if(MathHelper.IsSame((Vector3)m_zoneDrag.globalPos,(Vector3)m_layerEnd.globalPos,10f))
				{
					m_dragInProgess=false;
					m_zoneDrag.Show();
					m_dragElementGoHome=false;
				}
				else
				{
					ContinueGoHome();

				}
			}
		);

	}
	public void MoveAZToTop(){
		// Brings the drag zone forward to z -650, and MoveAZtoNormalState restores the z captured
		// in Start.
		m_zoneDrag.transform.SetZ (-650);
	}
	public void MoveAZtoNormalState(){
		m_zoneDrag.transform.SetZ (m_normalZ);
	}
}
