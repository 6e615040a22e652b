/*
 * Spawns a copy of this grass where it is dropped, then stuns each monster within range every
 * frame until its lifetime runs out; after that it lifts the stun from the monsters found last and
 * destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class AiGrass : DragToSceneInterface
{
    public const float aiGrassLifeTime = 30f;
    public float aiGrassCounter = 0f;
    public float effectRange = 0.2f;
    public List<MonsterInterface> monsterInRange = new List<MonsterInterface>();
    

    public override void ShowOnScene(Vector3 pos, ItemInterface item)
    {
        base.ShowOnScene(pos, item);

        // The clone, not this instance, is placed in the scene; its own Update runs the timer.
        GameObject aiGrass = Instantiate(gameObject);
        // The given y is ignored: the clone sits 0.4 below the main character.
        pos.y = GameCore.instance.mainCharacterController.transform.position.y - 0.4f;
        aiGrass.transform.position = pos;
    }

    void Update()
    {
        aiGrassCounter += Time.deltaTime;
        if (aiGrassCounter < aiGrassLifeTime)
        {
            // Replaced every frame, so only monsters from the last search get CancelStun.
            monsterInRange = GameCore.instance.monsterManager.FindMonstersInRanges(transform.position, effectRange);
            if (monsterInRange != null)
            {
                foreach (MonsterInterface monster in monsterInRange)
                {
                    monster.Stun();
                }
            }
        }
        else
        {
            if (monsterInRange != null)
            {
                foreach (MonsterInterface monster in monsterInRange)
                {
                    monster.CancelStun();
                }

                Destroy(gameObject);
            }
        }
    }
}
