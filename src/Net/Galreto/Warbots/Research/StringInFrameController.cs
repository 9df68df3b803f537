/*
 * Shows the given string in its label when Init is called.
 */
using Net.Galreto.Warbots.GameObjectFactory;
using Net.Galreto.Warbots.Model;
using UnityEngine;

namespace Net.Galreto.Warbots.Research
{
	public class StringInFrameController : MonoBehaviour
	{
		public UILabel Text;


		public void Init(string text)
		{
			Text.text = text;
		}
	}
}
