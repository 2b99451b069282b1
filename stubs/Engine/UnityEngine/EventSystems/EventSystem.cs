// Stand-in for UnityEngine.EventSystems.EventSystem, with the non-Unity Tap that the player's taps go through.
using System;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		// Non-Unity: a tap on target. The mouse goes down at the target's position; pointer down, up and click
		// each go to the nearest object, from target up its parents, that has an enabled handler of that kind
		// (as ExecuteEvents.ExecuteHierarchy does). A handler's exception is logged, as Unity does.
		public static void Tap(GameObject target) => Release(target, Press(target));

		// Non-Unity: the pointer goes down on target (the first half of Tap); Release lets it go.
		public static PointerEventData Press(GameObject target)
		{
			Vector3 at = target.transform.position;
			EngineLoop.PressMouse(at);
			PointerEventData data = new PointerEventData(null) { position = at, pressPosition = at, button = PointerEventData.InputButton.Left };
			GameObject pressed = ExecuteHierarchy<IPointerDownHandler>(target, h => h.OnPointerDown(data));
			data.pointerPress = pressed ?? HandlerOf<IPointerClickHandler>(target);
			return data;
		}

		// Non-Unity: pointer up and click on target, released where it was pressed.
		public static void Release(GameObject target, PointerEventData data)
		{
			ExecuteHierarchy<IPointerUpHandler>(target, h => h.OnPointerUp(data));
			ExecuteHierarchy<IPointerClickHandler>(target, h => h.OnPointerClick(data));
		}

		static GameObject HandlerOf<T>(GameObject target) where T : class
		{
			for (Transform t = target.transform; t != null; t = t.parent)
				foreach (Component c in t.gameObject.GetComponents<Component>())
					if (c is T && Receives(c)) return t.gameObject;
			return null;
		}

		static GameObject ExecuteHierarchy<T>(GameObject target, Action<T> send) where T : class
		{
			GameObject go = HandlerOf<T>(target);
			if (go == null) return null;
			foreach (Component c in go.GetComponents<Component>())
			{
				if (!(c is T handler) || !Receives(c)) continue;
				try { send(handler); }
				catch (Exception e) { Debug.LogException(e); }
			}
			return go;
		}

		static bool Receives(Component c) => !(c is Behaviour b) || b.isActiveAndEnabled;
	}
}
