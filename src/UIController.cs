/*
 * Holds the seven screens and hides them all by disabling each canvas directly, with no fade and
 * no callbacks.
 */
using UnityEngine;

public class UIController : MonoBehaviour {
	public TitleUI titleUI;
	public GameUI gameUI;
	public GameOverUI gameOverUI;
	public PauseUI pauseUI;
	public StoreUI storeUI;
	public WindowUI windowUI;
	public HowToUI howToUI;

	public void HideAllUI() {
		titleUI.canvas.enabled = false;
		gameUI.canvas.enabled = false;
		gameOverUI.canvas.enabled = false;
		pauseUI.canvas.enabled = false;
		storeUI.canvas.enabled = false;
		windowUI.canvas.enabled = false;
		howToUI.canvas.enabled = false;
	}
}
