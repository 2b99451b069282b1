using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// Interface for any object that can be box selected
    /// </summary>
	public interface IBoxSelectable
	{
        /// <summary>
        /// Gets or sets whether this object is selected. True if the object is within the active selection box.
        /// </summary>
		bool selected { get; set; }

        /// <summary>
        /// Used to track if this object is within the selection area while the user is dragging, allowing for showing selection of objects before they are actually selected.
        /// </summary>
        bool preSelected { get; set; }

        /// <summary>
        /// Returns the transform for this Box Selectable object, unique to every implementation of IBoxSelectable
        /// </summary>
        Transform transform { get; }
	}
}
