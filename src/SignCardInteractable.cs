/*
 * Offers a one-time sign-in card, kept active only when the language is "ch", the player is "None"
 * and the personal ID flag is not yet saved. Interacting runs a chain of callbacks: the start
 * bubble dialogue, then the sign canvas, then either the cancel bubble or saving the entries and
 * adding a notebook page. The game state stays Dialogue through the chain and is set back to
 * Playing only in the last callback of each branch. TextNormalize converts the typed name and
 * habit before they are stored.
 */
using UnityEngine;
using System;

public class SignCardInteractable : MonoBehaviour
{
	public Interactable myInteractable;
	public BubbleDialogueList StartBubble;
	public BubbleDialogueList CancelBubble;
	public BubbleDialogueList OKBubble;
	public SavableBoolean GetPersonalID;

	public SavableString Name;
	public SavableString Habbit;
	public SignCardManager signCardManager;
	public NotePageInterface notepage;

	/// <summary>
	/// Lowercases first so upper-case input is matched too, then replaces each letter a to z, each
	/// digit, the comma and the period with the character given; for example "Ab1." becomes "ab1."
	/// and then "ＡＢ１。". No replacement produces a lowercase ASCII letter, so no character is
	/// rewritten twice.
	/// </summary>
	public string TextNormalize(string data)
	{
        data = data.ToLower();

        data = data.Replace("a", "Ａ");
		data = data.Replace("b", "Ｂ");
		data = data.Replace("c", "Ｃ");
		data = data.Replace("d", "Ｄ");
		data = data.Replace("e", "Ｅ");
		data = data.Replace("f", "Ｆ");
		data = data.Replace("g", "G");
		data = data.Replace("h", "H");
		data = data.Replace("i", "Ｉ");
		data = data.Replace("j", "J");
		data = data.Replace("k", "Ｋ");
		data = data.Replace("l", "Ｌ");
		data = data.Replace("m", "Ｍ");
		data = data.Replace("n", "Ｎ");
		data = data.Replace("o", "Ｏ");
		data = data.Replace("p", "P");
		data = data.Replace("q", "Ｑ");
		data = data.Replace("r", "Ｒ");
		data = data.Replace("s", "Ｓ");
		data = data.Replace("t", "Ｔ");
		data = data.Replace("u", "Ｕ");
		data = data.Replace("v", "Ｖ");
		data = data.Replace("w", "Ｗ");
		data = data.Replace("x", "Ｘ");
		data = data.Replace("y", "Y");
		data = data.Replace("z", "Ｚ");
		data = data.Replace(",", "，");
		data = data.Replace(".", "。");
		data = data.Replace("0", "０");
		data = data.Replace("1", "１");
		data = data.Replace("2", "２");
		data = data.Replace("3", "３");
		data = data.Replace("4", "４");
		data = data.Replace("5", "５");
		data = data.Replace("6", "６");
		data = data.Replace("7", "７");
		data = data.Replace("8", "８");
		data = data.Replace("9", "９");
		return data;
    }

	void Start()
	{
		// Any one of the three conditions deactivates the card, so once the ID flag is saved the
		// card stays hidden on later loads.
		if(TranslationManager.Instance.GetLanguage() != "ch" || TranslationManager.Instance.GetPlayer() != "None" || GetPersonalID.Value)
		{
			gameObject.SetActive(false);
		}

		myInteractable.interaction += () => {

            GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;

            GameCore.instance.dialogueManager.StartBubbleDialogue(StartBubble, () => 
                {

                     SignCardManager.instance.StartSignCanvas((done) =>
                      {
                          // The state is set to Dialogue again before either branch, so the cancel
                          // bubble or the notebook step runs in Dialogue whatever state the sign
                          // canvas left.
                          GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
                        if (!done)
                          {
                            GameCore.instance.dialogueManager.StartBubbleDialogue(CancelBubble, () =>
                              {
                                  GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                              }, null, true);
                            
                          }
                          else
                          {


                              // The flag is saved before the name and habit, and the object is
                              // deactivated before the notebook page is added, so the card is
                              // already hidden while the page shows.
                              GetPersonalID.Value = true;

                              Name.Value = TextNormalize(signCardManager.nameText.text);
                              Habbit.Value = TextNormalize(signCardManager.habbitText.text);

                             gameObject.SetActive(false);


                             GameCore.instance.noteBookManager.AddNoteBookPage(notepage, () =>
                              {
                                  GameStateManager.CurrentState = GameStateManager.GameState.Playing;


                               }, true, NotebookManager.NotebookMode.note);

                          }
                      });
                    
                   
                }, null,true);
		};
	}
    // Update is called once per frame
    void Update()
    {
		
    }
}
