/*
 * A sequencer event that makes the LiHuei controller show a line from the Ray with a chosen
 * emotion. The text comes from TranslationManager when translationID begins with "#", and
 * otherwise from content. An inspector button stores content in TranslationManager under the
 * current scene.
 */
using EasyEditor;
using UnityEngine;

namespace WellFired
{
    [USequencerFriendlyName("LiHueiRaySay")]
    [USequencerEventHideDuration]
    [USequencerEvent("CalviRexAPI/LiHuei/LiHueiRaySay")]
    public class USSendMessageLiHueiRaySayEvent : USEventBase
    {
        [TextArea]
        public string content;
        public LiHeuiController.RayEmotionEnum Emo;

        [Header("Translation")]
        public string translationID = string.Empty;

        public USSendMessageLiHueiRaySayEvent()
        {
        }

        public override void FireEvent()
        {
            // The local content below shadows the field, so the translated text is sent while the
            // serialized content is left unchanged.
            if (translationID.StartsWith("#"))
            {
                string content = TranslationManager.Instance.Translate(translationID);
                // The second argument is null and the last is 10 in both branches. Only the text
                // source differs.
                GameCore.instance.LiHueiController.RaySay(content, null, Emo, 10);
            }
            else
            {
                // Untranslated text is still shown, but each firing also logs an error.
                GameCore.instance.LiHueiController.RaySay(content, null, Emo, 10);
                Debug.LogError("Translation Not Registered:" + content);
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
        /// An ID already beginning with "#" gets its stored sentence replaced. Otherwise content is
        /// added under "LiHuei" and translationID takes whatever ID AddSentences returns.
        /// </summary>
        [Inspector]
        public void UpdateTranslation()
        {
            if (translationID.StartsWith("#"))
            {
                TranslationManager.Instance.UpdateSentence(TranslationManager.Instance.SceneName
                    , translationID, content);
            }
            else
            {
                translationID = TranslationManager.Instance.AddSentences(TranslationManager.Instance.SceneName
                    , "LiHuei", content);
            }
        }

    }
}
