/*
 * Keeps the list of registered monsters and answers two position queries over it by linear scan.
 */
using UnityEngine;
using System.Collections.Generic;
public class MonsterManager : MonoBehaviour {
	public List<MonsterInterface> allMonsters = new List<MonsterInterface>();
	
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	public MonsterInterface GetTheNearestMonster(Vector3 position){
		if(allMonsters.Count == 0){
			return null;
		}
		// Seeding with the first entry means a tie keeps the earliest monster in the list.
		MonsterInterface nearestData = allMonsters[0];
		float nearestDis = (position - nearestData.transform.position).magnitude;
		foreach(MonsterInterface testData in allMonsters){
			float testDis = (position - testData.transform.position).magnitude;
			if(testDis < nearestDis){
				nearestDis = testDis;
				nearestData = testData;
			}
		}
		return nearestData;
	}
	
	public List<MonsterInterface> FindMonstersInRanges(Vector3 position, float range){
		List<MonsterInterface> list = new List<MonsterInterface>();
		foreach(MonsterInterface monster in allMonsters){
			// Only horizontal distance counts: with position.x at 0 and range 5, a monster at x
			// 4.9 is included at any height, and one at x 5 is not.
			float disXAbs = Mathf.Abs(position.x - monster.transform.position.x);
			if(disXAbs < range){
				list.Add(monster);
			}
		}
		return list;
	}
	
	public void ResetMonsterManager(){
		allMonsters.Clear();
	}
}
