using UnityEngine;

/// <summary>
/// Shows the rice on level start only if it was already got once and the player does not currently
/// hold it.
/// </summary>
public class GG_S0_RiceLogic : MonoBehaviour {
    public GG_S0_AllSavable savable;
    public GameObject riceOb;
    public ItemInterface riceItem;
    // Start is called before the first frame update
    void Start() {
        GameCore.instance.OnLevelStarted.AddListener(() =>
        {
            if (savable.A1_S10_FirstRiceGot.Value && !GameCore.instance.itemManager.myItems.Contains(riceItem))
            {
                riceOb.SetActive(true);
            }
            else
            {
                riceOb.SetActive(false);
            }
        });
        
	}

    // Update is called once per frame
    void Update() {
		
	}
}
