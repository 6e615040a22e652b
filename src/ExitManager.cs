/*
 * Shows an exit-confirmation panel when Escape is pressed during play, fades it out again on a
 * second Escape or Cancel, and on Exit fades it while returning to the title. Start hides both
 * panels and picks chGroup for a vertical layout, enGroup otherwise. The global game state acts as
 * the lock: it is Animating while a fade runs, so input is ignored, and becomes SystemExit only
 * once the panel is fully shown, which is the only state in which Cancel and Exit act.
 */
using DG.Tweening;
using UnityEngine;

public class ExitManager : MonoBehaviour
{
    private CanvasGroup currentGroup;
    public CanvasGroup chGroup;
    public CanvasGroup enGroup;
    // Start is called before the first frame update
    void Start()
    {
        chGroup.gameObject.SetActive(false);
        enGroup.gameObject.SetActive(false);
        chGroup.alpha = 0;
        enGroup.alpha = 0;

        if (TranslationManager.Instance.Layout == TranslationManager.LayoutType.vertical)
            currentGroup = chGroup;
        else
            currentGroup = enGroup;
    }

    // Update is called once per frame
    void Update()
    {

        if (GameStateManager.CurrentState == GameStateManager.GameState.Playing)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                GameCore.instance.mainCharacterController.ForceIdle();
                GameStateManager.CurrentState = GameStateManager.GameState.Animating;
                currentGroup.gameObject.SetActive(true);
                currentGroup.DOFade(1, 0.5f).OnComplete(() =>
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.SystemExit;
                });
            }
            return;
        }
        if (GameStateManager.CurrentState == GameStateManager.GameState.SystemExit)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Cancel();
            }
            return;
        }
    }

    public void Cancel()
    {
        if (GameStateManager.CurrentState == GameStateManager.GameState.SystemExit)
        {
            GameStateManager.CurrentState = GameStateManager.GameState.Animating;
            currentGroup.DOFade(0, 0.5f).OnComplete(() =>
            {
                currentGroup.gameObject.SetActive(false);
                GameStateManager.CurrentState = GameStateManager.GameState.Playing;
            });
        }
    }

    public void Exit()
    {
        if (GameStateManager.CurrentState == GameStateManager.GameState.SystemExit)
        {
            GameStateManager.CurrentState = GameStateManager.GameState.Animating;
            // The fade is not awaited and the panel stays active; BackToTitle is called at once
            // and the state is left as Animating.
            currentGroup.DOFade(0, 0.5f);
            GameCore.instance.BackToTitle();
        }
    }
}
