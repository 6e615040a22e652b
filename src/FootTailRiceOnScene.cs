/*
 * A placed rice item: dropping it spends the item unless infinite items are on and spawns a copy
 * of this object, and each instance on Start attaches itself to the nearest monster, if there is
 * one.
 */
using UnityEngine;

public class FootTailRiceOnScene : DragToSceneInterface {
    public const float tailTime = 30;
    public bool Infinite;
    public float tailCounter = 0;
    public override void ShowOnScene(Vector3 pos, ItemInterface item) {
        base.ShowOnScene(pos, item);
        if (!SavableManager.instance.inifiniteItem)
            GameCore.instance.itemManager.RemoveItem(_parentItem);
        GameObject copyOb = Instantiate(gameObject);
        // Height is set half a unit below the main character, keeping the drop's x and z.
        pos.y = GameCore.instance.mainCharacterController.transform.position.y - 0.5f;
        copyOb.transform.position = pos;
    }

    // Start is called before the first frame update
    void Start() {
        var monster = GameCore.instance.monsterManager.GetTheNearestMonster(transform.position);
        if (monster != null)
        {
            monster.SetFootTail(GetComponent<FootTailRiceOnScene>());
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Infinite)
            tailCounter = 0;
    }
}
