/*
 * A base monster that registers itself with the monster manager on Start; the other virtual hooks
 * do nothing here.
 */
using UnityEngine;

public class MonsterInterface : MonoBehaviour {
	public virtual void Start () {
		GameCore.instance.monsterManager.allMonsters.Add(this);
	}
	
	public virtual void SetFootTail(FootTailRiceOnScene footTailRice){
	}
	
	public virtual void Stun(){
	}
	public virtual void CancelStun(){
	}
}
