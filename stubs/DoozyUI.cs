// Stand-in for the DoozyUI asset's UIManager: not DoozyUI. It keeps the elements shown, in order, for
// the host to read; nothing is drawn.
using System.Collections.Generic;

namespace DoozyUI
{
	public static class UIManager
	{
		public static readonly List<string> shown = new List<string>();

		public static void ShowUiElement(string elementName, string elementCategory) => shown.Add(elementName + " (" + elementCategory + ")");
	}
}
