/*
 * At each level start, the rice object is shown only while riceItem is absent from the item
 * manager's myItems list, and hidden otherwise.
 */
using UnityEngine;

public class genericRiceTakeLogic : MonoBehaviour {

    public GameObject riceOb;
    public ItemInterface riceItem;

    void Start () {
        GameCore.instance.OnLevelStarted.AddListener(()=> {
            if (!GameCore.instance.itemManager.myItems.Contains(riceItem)) {
                riceOb.SetActive(true);
            }
            else {
                riceOb.SetActive(false);
            }
        });
	}
	
	void Update () {
	
	}
}
