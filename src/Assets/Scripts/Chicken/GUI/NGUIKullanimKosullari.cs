/*
 * Show enables this screen's buttons and Hide disables them; nothing else changes.
 */
using UnityEngine;

public class NGUIKullanimKosullari : NGUIScreen {
	
	public void Show() {
		EnableButtons();
	}
	
	public void Hide() {
		DisableButtons();
	}
}
