using UnityEngine;
using EvmeTo;

/// <summary>
/// A message made from the "Notice" prefab. Button 0 (ok) and 1 (cancel) destroy it and call
/// their delegate, when one was given.
/// </summary>
public class Notice : MonoBehaviour, PKButton.IPKButtonListener
{
	public delegate void NoticeDelegate();

	public PKButton[] pkButtons;
	public GameObject message;

	/// <summary>
	/// One sprite a message, named by its type.
	/// </summary>
	public Sprite[] messageSprites;

	private NoticeDelegate okDelegate, cancelDelegate;

	public static Notice make()
	{
		GameObject prefab = Instantiate(Resources.Load<GameObject>("Notice"));
		return prefab.GetComponent<Notice>();
	}

	void Start()
	{
		for (int i = 0; i < this.pkButtons.Length; i++)
		{
			this.pkButtons[i].addPKButtonListener(this);
			this.pkButtons[i].buttonIndex = i;
		}
	}

	public void Show(string type, NoticeDelegate okDelegate, NoticeDelegate cancelDelegate)
	{
		this.okDelegate = okDelegate;
		this.cancelDelegate = cancelDelegate;
		this.message.GetComponent<SpriteRenderer>().sprite = System.Array.Find(this.messageSprites, sprite => sprite.name == type);
	}

	public void PKButton_Clicked(int buttonIndex)
	{
		Destroy(this.gameObject);
		NoticeDelegate notify = buttonIndex == 0 ? this.okDelegate : this.cancelDelegate;
		if (notify != null)
		{
			notify();
		}
	}
}
