/*
 * When a level starts, activates the character object for the current player unless that player's
 * note has already been taken. The player comes from the translation manager's player string,
 * parsed into LetPlayer on every read of whoIsPlaying. Each LetPlayer except None pairs with one
 * GameObject and one SimpleNoteGrabber set in the inspector. Objects are only ever activated here,
 * never hidden.
 */
using System;
using UnityEngine;

public class LetsPlayLogic : MonoBehaviour {

    public enum LetPlayer {
        LouPi,
        MayZi,
        Egg,
        JieLin,
        FishDry,
        WuChu,
        Ashin,
        LittleM,
        None
    }

    /// <summary>
    /// The LouPi default is overwritten on every getter call, so this field only keeps the most
    /// recently parsed value.
    /// </summary>
    private static LetPlayer _whoIsPlaying = LetPlayer.LouPi;
    public static LetPlayer whoIsPlaying {
        get
        {
            // Enum.Parse without an ignoreCase flag is case-sensitive and throws ArgumentException
            // when the string names no member; for example "Egg" gives LetPlayer.Egg.
            _whoIsPlaying = (LetPlayer) Enum.Parse(typeof(LetPlayer), TranslationManager.Instance.GetPlayer());

            Debug.Log("Current Player:" + _whoIsPlaying);

            return _whoIsPlaying;
        }
    }
    
    public GameObject louPi;
    public GameObject mayZi;
    public GameObject egg;
    public GameObject jieLin;
    public GameObject fishDry;
    public GameObject wuChu;
    public GameObject aShin;
    public GameObject littleM;

    public SimpleNoteGrabber louPiNote;
    public SimpleNoteGrabber mayZiNote;
    public SimpleNoteGrabber eggNote;
    public SimpleNoteGrabber jieLinNote;
    public SimpleNoteGrabber fishDryNote;
    public SimpleNoteGrabber wuChuNote;
    public SimpleNoteGrabber aShinNote;
    public SimpleNoteGrabber littleMNote;

    void Start () {
        // The listener is added in Start, so the check runs on each OnLevelStarted invocation
        // after that, reading whoIsPlaying once per invocation.
        GameCore.instance.OnLevelStarted.AddListener(() => {
            switch (whoIsPlaying) {
                case LetPlayer.Ashin: {
                    // A true TakenBoolean means the note was already collected, so the object is
                    // left in whatever active state it had.
                    if (!aShinNote.TakenBoolean.Value) {
                        aShin.SetActive(true);    
                    }
                    break;
                }
                case LetPlayer.Egg: {
                    if (!eggNote.TakenBoolean.Value) {
                        egg.SetActive(true);    
                    }
                    break;
                }
                case LetPlayer.FishDry: {
                    if (!fishDryNote.TakenBoolean.Value) {
                        fishDry.SetActive(true);    
                    }
                    break;
                }
                case LetPlayer.JieLin: {
                    if (!jieLinNote.TakenBoolean.Value) {
                        jieLin.SetActive(true);    
                    }
                    break;
                }
                case LetPlayer.LouPi: {
                    if (!louPiNote.TakenBoolean.Value) {
                        louPi.SetActive(true);    
                    }
                    break;
                }
                case LetPlayer.MayZi: {
                    if (!mayZiNote.TakenBoolean.Value) {
                        mayZi.SetActive(true);    
                    }
                    break;
                }
                case LetPlayer.WuChu: {
                    if (!wuChuNote.TakenBoolean.Value) {
                        wuChu.SetActive(true);    
                    }
                    break;
                }
                case LetPlayer.LittleM: {
                    if (!littleMNote.TakenBoolean.Value) {
                        littleM.SetActive(true);    
                    }
                    break;
                }
                // None activates no object.
                case LetPlayer.None:
                    break;
            }
        });
    }
	
	/// <summary>
	/// Update does no per-frame work.
	/// </summary>
	void Update () {
		
	}
}
