/*
 * Each frame, shows both ghost objects while the saved A1_S8_KeyGot flag is true and hides them
 * otherwise; either reference may be left unassigned, since each is checked for null before use.
 */
using DG.Tweening;
using UnityEngine;

public class A1_S5_GhostLogic : MonoBehaviour
{

    public A1_S5_Savable allSavable;

    public GameObject ghostOb_A;
    public GameObject ghostOb_B;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (allSavable.A1_S8_KeyGot.Value)
        {
            if (ghostOb_A != null)
            {
                ghostOb_A.SetActive(true);
            }
            if (ghostOb_B != null)
            {
                ghostOb_B.SetActive(true);
            }
        }
        else
        {
            if (ghostOb_A != null)
            {
                ghostOb_A.SetActive(false);
            }
            if (ghostOb_B != null)
            {
                ghostOb_B.SetActive(false);
            }
        }

    }
}
