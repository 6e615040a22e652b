/*
 * A sequencer event that shows a dialogue line on the player, the Ray character or a chosen
 * object. It drives that object through SendMessage calls for mission state, side and text. When
 * both OnMission and WaitForInput are set, it pauses its own sequence until the touch controller
 * reports input, then resumes it. An inspector button stores the text in TranslationManager, so
 * later firings can fetch it by ID.
 */
using EasyEditor;
using UnityEngine;

namespace WellFired
{
    [USequencerEvent("CalviRexAPI/DialogueControl")]
    [USequencerFriendlyName("DialogueControl")]
    [USequencerEventHideDuration]
    public class USSendMessageDialogueEvent : USEventBase
    {
        public enum ReceiverType
        {
            CharacterPlayer,
            CharacterRay,
            Customized,
        }

        [TextArea]
        [SerializeField]
        string Dialogue;

        public ReceiverType target;

        /// <summary>
        /// Shown in the inspector for Customized targets; for the other targets FireEvent
        /// overwrites it.
        /// </summary>
        [Visibility("target", ReceiverType.Customized)]
        public GameObject receiver;

        public DialoguerManager.Side side;

        public bool OnMission = true;
        public bool WaitForInput = true;
        /// <summary>
        /// Only used in the input callback; when set, the receiver is sent SetOnMission false after
        /// the sequence resumes.
        /// </summary>
        public bool autoDismiss = true;

        [Header("Translation")]
        public string translationID = string.Empty;

        public USSendMessageDialogueEvent()
        {
        }

        public override void FireEvent()
        {

            // Outside play mode, such as when scrubbing in the editor, nothing is sent and the
            // sequence is never paused.
            if (!Application.isPlaying)
                return;

            // For the two character targets the field is replaced with GameCore's object, and that
            // value stays in receiver afterward.
            if (target != ReceiverType.Customized)
            {
                if (target == ReceiverType.CharacterPlayer)
                {
                    receiver = GameCore.instance.mainCharacterController.gameObject;
                }
                else if (target == ReceiverType.CharacterRay)
                {
                    receiver = GameCore.instance.rayControl.gameObject;
                }
            }

            if (receiver != null)
            {

                receiver.SendMessage("SetOnMission", OnMission);
                receiver.SendMessage("SetSide", side.ToString());

                // An ID beginning with "#" is looked up in TranslationManager. Otherwise the raw
                // Dialogue text is sent, and an error is logged if that text is not empty.
                if (translationID.StartsWith("#"))
                {
                    receiver.SendMessage("SetDialogueText", TranslationManager.Instance.Translate(translationID));
                }
                else
                {
                    receiver.SendMessage("SetDialogueText", Dialogue);
                    if (Dialogue.Length > 0)
                        Debug.LogError("Translation Not Registered:" + Dialogue);
                }
            }
            else
            {
                Debug.LogWarning(string.Format("No receiver of signal \"{0}\" on object {1} ({2})", "USSendMessageDialogueEvent", name, GetType().Name), this);
            }

            // The pause happens even when no receiver was found. The callback resumes the sequence
            // first and only then dismisses the bubble.
            if (OnMission && WaitForInput)
            {
                Sequence.Pause();
                GameCore.instance.touchController.WaitForInput(() =>
                {
                    Sequence.Play();
                    if (autoDismiss && receiver != null)
                        receiver.SendMessage("SetOnMission", false);
                });
            }
        }

        public override void EndEvent()
        {
            base.EndEvent();
        }

        public override void ProcessEvent(float deltaTime)
        {
        }

        /// <summary>
        /// Registers Dialogue with TranslationManager under the current scene. An existing "#" ID
        /// is updated in place. Otherwise a new entry is added under "bubble" and the returned ID
        /// replaces translationID.
        /// </summary>
        [Inspector]
        public void UpdateTranslation()
        {
            if (translationID.StartsWith("#"))
            {
                TranslationManager.Instance.UpdateSentence(TranslationManager.Instance.SceneName
                    , translationID, Dialogue);
            }
            else
            {
                translationID = TranslationManager.Instance.AddSentences(TranslationManager.Instance.SceneName
                    , "bubble", Dialogue);
            }

        }
    }
}
