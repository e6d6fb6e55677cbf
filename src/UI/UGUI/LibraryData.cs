/*
 * Holds an inspector-assigned array of LibraryPanel category specifications and has no behavior of
 * its own.
 */
using UI.UGUI;
using UI.UGUIFrontend;
using UnityEngine;
namespace UI.UGUI
{
	public class LibraryData : MonoBehaviour
	{
		public LibraryPanel.LibraryCategorySpecification[] categories;
	}
}
