using UnityEngine;

public class BasePanel : MonoBehaviour
{
	// Set while the panel takes no input.
	protected bool isEnd;

	protected void Start()
	{
	}

	// The entrance has no animation here: OnAfterAnimIn follows a short delay.
	protected void OnEnable()
	{
		Invoke("OnAfterAnimIn", 0.3f);
	}

	protected void OnDisable()
	{
		CancelInvoke("OnAfterAnimIn");
	}

	public void NextPanel(GameObject panel)
	{
		gameObject.SetActive(false);
		panel.SetActive(true);
	}

	// A panel opened over this one has closed.
	public virtual void OnBackPanel()
	{
	}

	public virtual void OnAfterAnimIn()
	{
	}

	public void OnClose()
	{
		gameObject.SetActive(false);
		UIManager.selfInstance.prePanel.OnBackPanel();
	}
}
