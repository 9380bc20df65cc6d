using UnityEngine;

/// <summary>
/// Diary icon on the panel. The static methods act through s_instance, which is set in Awake, so
/// they must not be called before Awake.
/// </summary>
public class DiaryOnPanel : MonoBehaviourEx {

    public const string GS_EXIST_NEW_PAGE_IN_DIARY = "exist_new_page_in_diary";

	[SerializeField]
	private	CompositionSequence m_diaryCloseSe;
	[SerializeField]
	private	CompositionSequence m_diaryMouseSe;
	[SerializeField]
	private	CompositionSequence m_diaryNoActionSe;
	[SerializeField]
	private	CompositionSequence m_diaryOpenSe;
	[SerializeField]
	private	CompositionSequence m_newNoteSe;


	/// <summary>
	/// Both flags are static and lock out every other static call while an open or close animation
	/// plays. Only one of them can be set at a time.
	/// </summary>
	private static	bool 	s_isOpening = false;
	private static	bool 	s_isClosing = false;

	public virtual void Awake()
	{
		//ставим видимость слоёв в необходимое значение
		m_diaryCloseSe.StopAndHide();
		m_diaryMouseSe.StopAndHide();
		// At startup only the idle animation runs and every other layer is hidden.
		m_diaryNoActionSe.Play();
		m_diaryOpenSe.StopAndHide();
		m_newNoteSe.StopAndHide();



		
		//пишем обработчик событий для компоновок, по их завершению проигрывания.
		m_diaryOpenSe.onFinish = (anim) => {
			// The flag is cleared before CloseDiary is called, or its guard would reject the call.
			s_isOpening = false;
			//если при проигрывании компоновки игрока посчитало бездействующим и дневник уже был закрыт на камеру одевания,
			//то закрываем необходимою компоновку, чтобы не было обманки
			if (ThiefJournal.Instance == null)
			{
				CloseDiary();
			}
		};
		
		// When closing ends, the layer goes back to idle and the flag is cleared first, so
		// OpenDiary can pass its guard.
		m_diaryCloseSe.onFinish = (anim) => {
			anim.Hide();
			m_diaryNoActionSe.ShowAndPlay();
			s_isClosing = false;
			//если при проигрывании компоновки игрока посчитало бездействующим и дневник уже был закрыт на камеру одевания,
			//то открываем необходимою компоновку, чтобы не было обманки
			if (ThiefJournal.Instance != null)
			{
				OpenDiary();
			}
		};
		
		// The last instance to wake replaces any earlier one.
		s_instance = this;

	}
	
	public virtual void Start () 
	{
		//если при загрузке сцены в сохранении есть флаг об отображении нового сообщения, то отображаем его
		if (GameState.Has(GS_EXIST_NEW_PAGE_IN_DIARY))
		{
			m_newNoteSe.ShowAndPlay();
            ThiefJournal.HaveNewPage = true;
		}
	}


    //добавление нового окна в дневнике
    public static void AddPage()
    {
        // With NeedCollectGameInfo set, the animation is skipped but the flag is still saved, so
        // Start shows it on the next load.
        if (!GlobalHint.NeedCollectGameInfo)
            s_instance.m_newNoteSe.ShowAndPlay();
        GameState.Set(GS_EXIST_NEW_PAGE_IN_DIARY);
    }

    //игрок навёл на дневник
    public static void MouseOver()
    {
        //если сейчас не проигрывается компоновка с открытием или закрытием дневника
        if (!s_isOpening && !s_isClosing)
        {
            //гасим компоновку по умолчанию
			s_instance.m_diaryNoActionSe.Hide();
            //запускаем компоновку по наведению мышки
			s_instance.m_diaryMouseSe.ShowAndPlay();
		}
	}

	//игрок отвёл мышку
	public static void MouseOut()
	{
		//если сейчас не проигрывается компоновка с открытием или закрытием дневника
		if (!s_isOpening && !s_isClosing)
		{
		    //гасим компоновку по наведению
			s_instance.m_diaryMouseSe.StopAndHide();
            //запускаем компоновку по умолчанию
	        s_instance.m_diaryNoActionSe.ShowAndPlay();
		}
	}

	//открыть дневник
	public static void OpenDiary()
	{
		//если сейчас не проигрывается компоновка с открытием или закрытием дневника
		if (!s_isOpening && !s_isClosing)
		{
			// Opening the diary consumes the saved new-page flag.
			GameState.Remove(GS_EXIST_NEW_PAGE_IN_DIARY);
		    //помечаем, что дневник открывается
			s_isOpening = true;
		    //гасим компоновку с новым окном
			s_instance.m_newNoteSe.StopAndHide();
			//гасим компоновку по умолчанию
			s_instance.m_diaryNoActionSe.Hide();
			//гасим компоновку по наведению
			s_instance.m_diaryMouseSe.StopAndHide();

			//запускаем компоновку открытия дневника
			s_instance.m_diaryOpenSe.ShowAndPlay();
		}
	}

	//закрыть дневник
	public static void CloseDiary()
	{
		//если сейчас не проигрывается компоновка с открытием или закрытием дневника
		if (!s_isOpening && !s_isClosing)
		{
		    //помечаем, что дневник закрывается
			s_isClosing = true;
		    //гасим компоновку открывания дневника
			s_instance.m_diaryOpenSe.Hide();
            //разворачиваем компоновку закрывания дневника
			s_instance.m_diaryCloseSe.ShowAndPlay();
		}
	}

	private static DiaryOnPanel s_instance = null;
}
