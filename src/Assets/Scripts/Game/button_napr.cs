/*
 * Holds the direction an arrow sprite stands for, set in the inspector.
 */
using UnityEngine;

public class button_napr : MonoBehaviour
{
    [SerializeField]
    private enNapr m_napr;

    public enNapr Napr
    {
        get { return m_napr; }
        set { m_napr = value; }
    }
}
