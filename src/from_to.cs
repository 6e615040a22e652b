/*
 * Each Space press starts a DOTween move toward FromPos or ToPos in turn, starting with FromPos,
 * and speed is passed as the tween duration.
 */
using UnityEngine;
using DG.Tweening;
public class from_to : MonoBehaviour {

    public Vector3 FromPos;
    public Vector3 ToPos;
    public float speed ;
	void Start () {

	}

    private bool IsFrom = false;
	void Update () {

        if (Input.GetKeyDown(KeyCode.Space)) {
            if (IsFrom) {
                gameObject.transform.DOMove(ToPos, speed);
            }
            else {

                gameObject.transform.DOMove(FromPos, speed);
            }
            IsFrom = !IsFrom;
        }
	
	}
}
