using UnityEngine;

/// <summary>
/// The logic of a diary page made of layers (the note, then what the hero added later): the layers start
/// hidden and UpdateLayersVisibility shows the ones the player has reached. By default every layer is shown;
/// the pages override it with their own conditions.
/// </summary>
public class DiaryPageLogic : MonoBehaviour
{
    [SerializeField]
    protected GameElement[] m_elements = new GameElement[0];

    protected virtual void Start()
    {
        foreach (GameElement element in m_elements)
        {
            element.Hide();
        }
        UpdateLayersVisibility();
    }

    public virtual void UpdateLayersVisibility()
    {
        foreach (GameElement element in m_elements)
        {
            element.Show();
        }
    }
}
