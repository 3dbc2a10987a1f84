using UnityEngine;
using System.Collections.Generic;

namespace EvmeTo
{
	/// <summary>
	/// A tappable button. A tap tells every listener this button's buttonIndex.
	/// </summary>
	public class PKButton : MonoBehaviour
	{
		public interface IPKButtonListener
		{
			void PKButton_Clicked(int buttonIndex);
		}

		public int buttonIndex;

		private List<IPKButtonListener> listeners = new List<IPKButtonListener>();

		public void addPKButtonListener(IPKButtonListener listener)
		{
			this.listeners.Add(listener);
		}

		void OnMouseUpAsButton()
		{
			foreach (IPKButtonListener listener in this.listeners.ToArray())
			{
				listener.PKButton_Clicked(this.buttonIndex);
			}
		}
	}
}
