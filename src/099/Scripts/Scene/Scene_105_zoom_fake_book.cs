/*
 * Runs a close-up of a book with five open zones, each of which shows one page container. Opening
 * a page plays its dust animation with a sound and shows the close button. On the gem, stylet and
 * token pages it also reveals that item's find zone while its task is still incomplete. The three
 * find tasks are combined into one composite task. Once that composite completes, the scene stops
 * needing a visit and disables itself. The close button hides every page and find zone at once.
 */
using UnityEngine;
using System;

public class Scene_105_zoom_fake_book : ZoomSceneWide
{
	[SerializeField]
	private ActiveZone m_zoneCloseBook;
	[SerializeField]
	private ActiveZone m_zoneFindGem;
	[SerializeField]
	private ActiveZone m_zoneFindStylet;
	[SerializeField]
	private ActiveZone m_zoneFindToken;
	[SerializeField]
	private ActiveZone[] m_zoneOpenBook;
	[SerializeField]
	private CompositionSequence m_animation_dust_1;
	[SerializeField]
	private CompositionSequence m_animation_dust_2;
	[SerializeField]
	private CompositionSequence m_animation_dust_3;
	[SerializeField]
	private CompositionSequence m_animation_dust_4;
	[SerializeField]
	private CompositionSequence m_animation_dust_5;
	[SerializeField]
	private Sprite m_layerStylet;
	[SerializeField]
	private Sprite m_layerToken;
	[SerializeField]
	private Sprite m_layerGem;
	[SerializeField]
	private GameContainer[] m_containers;

	//сборная задача
	private Task m_conpositeTask;

	public override void Awake() {
		// Everything starts hidden and the dust animations are stopped, so the book opens closed
		// no matter how the prefab was saved.
		base.Awake();
		Array.ForEach(m_containers, cont => {cont.Hide();});
		m_zoneFindGem.Hide();
		m_zoneFindStylet.Hide();
		m_zoneFindToken.Hide();
		m_zoneCloseBook.Hide();
		m_animation_dust_1.StopAndHide();
		m_animation_dust_2.StopAndHide();
		m_animation_dust_3.StopAndHide();
		m_animation_dust_4.StopAndHide();
		m_animation_dust_5.StopAndHide();
	}

	public override void Start() {
		//обязательно в начале
		base.Start();


		// The tasks are created before the triggers because AddBookTrigger captures them to decide
		// whether a page should reveal its find zone.
		Task tStylet = AddFindToolTask("105_stylet", m_layerStylet.gameObject, m_zoneFindStylet);
		Task tToken = AddFindToolTask("105_token", m_layerToken.gameObject, m_zoneFindToken);
		Task tGem = AddFindGemTask("105_gem", m_layerGem.gameObject, m_zoneFindGem);
		/***************************************************************/
		// кнопка закрытия книги 
		AddTrigger(m_zoneCloseBook,
			resp => {
				// Closing reuses the "open_book" sound. It hides all containers, not only the open
				// one, and leaves the open zones untouched so any page can be opened again.
				PlaySound(m_sounds["open_book"]);
				Array.ForEach(m_containers, cont => {cont.Hide();});
				m_zoneFindGem.Hide();
				m_zoneFindStylet.Hide();
				m_zoneFindToken.Hide();
				m_zoneCloseBook.Hide();
			});
		/***************************************************************/
		// кнопка 1 открытие книги 
		AddBookTrigger(m_zoneOpenBook[0],
			resp => {
				// Pages 0 and 2 pass a null task and zone, so opening them only shows the page.
				m_containers[0].Show();
			}, null, null, m_animation_dust_1);
		/***************************************************************/
		// кнопка 2 открытие книги 
		AddBookTrigger(m_zoneOpenBook[1],
			resp => {
				m_containers[1].Show();
			}, tGem, m_zoneFindGem, m_animation_dust_2);
		/***************************************************************/
		// кнопка 3 открытие книги
		AddBookTrigger(m_zoneOpenBook[2],
			resp => {
				m_containers[2].Show();
			}, null, null, m_animation_dust_3);
		/***************************************************************/
		// кнопка 4 открытие книги
		AddBookTrigger(m_zoneOpenBook[3],
			resp => {
				m_containers[3].Show();
			}, tStylet, m_zoneFindStylet, m_animation_dust_4);
		/***************************************************************/
		// кнопка 5 открытие книги
		AddBookTrigger(m_zoneOpenBook[4],
			resp => {
				m_containers[4].Show();
			}, tToken, m_zoneFindToken, m_animation_dust_5);
		/***************************************************************/

		m_conpositeTask = MakeCompositeTask(tStylet.name + tToken.name + tGem.name, tStylet, tToken, tGem);
		//подписка на результат выполнения задачи
		m_conpositeTask.onComplete += task => {
			// The callback can fire without success, so the complete flag is checked before
			// disabling.
			if (task.complete) {
				isNeededVisit = false;
				DisableAt(ZoomScene.DisablingTime);
			}
		};
	}

	/// <summary>
	/// Builds an open-page trigger. The close button is shown before the page's own OnClick runs.
	/// nextTaskZone is touched only when nextTask is non-null, so both may be null, but a task
	/// without a zone would throw once the page is opened while that task is incomplete.
	/// </summary>
	public void AddBookTrigger(ActiveZone zone, Action<MouseResponder> OnClick, Task nextTask, ActiveZone nextTaskZone, CompositionSequence dustAnim) {
		AddTrigger(zone,
			resp => {
				PlayAnimWithSound(dustAnim, m_sounds["open_book"]);
				m_zoneCloseBook.Show();
				if (OnClick != null) {
					OnClick(resp);
				}
				if (nextTask != null) {
					if (!nextTask.complete) {
						nextTaskZone.Show();
					}
				}
			});
	}

	protected override void OnToolFoundFinish(Tool tool) {
		base.OnToolFoundFinish(tool);
		//параметры отображения при завершении задачи(проверяем, выполнена ли задача)
		if (m_conpositeTask.complete) {
			isNeededVisit = false;
			DisableAt(ZoomScene.DisablingTime);
		}
	}

	public override Vector2? GlobalHintCandidate() {
		// The base hint wins. Otherwise the hint points at the first visible open zone, in gem,
		// stylet, token order, whose item is not yet in the inventory. For example, with the gem
		// held, it points at zone 3 if the stylet is missing.
		Vector2? rez = base.GlobalHintCandidate();
		if (rez == null) {
			if (m_zoneOpenBook[1].visible && !Tools.Have("105_gem")) {
				rez = m_zoneOpenBook[1].globalPos;
			} else if (m_zoneOpenBook[3].visible && !Tools.Have("105_stylet")) {
				rez = m_zoneOpenBook[3].globalPos;
			} else if (m_zoneOpenBook[4].visible && !Tools.Have("105_token")) {
				rez = m_zoneOpenBook[4].globalPos;
			}
		}
		return rez;
	}
}
