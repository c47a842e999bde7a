// Stand-in for the game engine: Transform (local pose, parent chain, moves and turns) and Space. Plain, written from the game scripts' calls.
using System.Collections.Generic;

namespace UnityEngine {
	public enum Space { World, Self }

	/// <summary>
	/// Unlike the engine's Transform, this one cannot be walked with foreach; children are reached
	/// only through childCount and GetChild.
	/// </summary>
	public sealed class Transform : Component {
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 lp = Vector3.zero;
		Quaternion lr = Quaternion.identity;
		Vector3 ls = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

		public Vector3 position {
			get { return parentT == null ? lp : parentT.TransformPoint(lp); }
			set { lp = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return parentT == null ? lr : parentT.rotation * lr; }
			set { lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		// Rotation and skew of the parents are not folded in: the product of the local scales.
		public Vector3 lossyScale { get { return parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		// Setting the parent keeps the world position, rotation and (as near as it can) scale.
		public Transform parent {
			get { return parentT; }
			set {
				Transform p = IsNull(value) ? null : value;
				for (Transform t = p; t != null; t = t.parentT) {
					if (ReferenceEquals(t, this)) { Debug.LogError("Transform.parent: would make a loop"); return; }
				}
				Vector3 wp = position, ws = lossyScale;
				Quaternion wr = rotation;
				SetParentRaw(p);
				position = wp;
				rotation = wr;
				ls = p == null ? ws : Divide(ws, p.lossyScale);
				if (p != null && p.go.asset) Scene.MarkAsset(go);
				Scene.WakeTree(go);
			}
		}

		internal void SetParentRaw(Transform p) {
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 q = lp + lr * Vector3.Scale(ls, p);
			return parentT == null ? q : parentT.TransformPoint(q);
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			if (parentT != null) p = parentT.InverseTransformPoint(p);
			return Divide(Quaternion.Inverse(lr) * (p - lp), ls);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		static Vector3 Divide(Vector3 a, Vector3 b) {
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		// Self: along the object's own axes (scale ignored); World: along the world axes.
		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo) {
			position += relativeTo == Space.World ? translation : rotation * translation;
		}
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }

		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }
		public void Rotate(Vector3 eulerAngles, Space relativeTo) { Turn(Quaternion.Euler(eulerAngles), relativeTo); }
		public void Rotate(float x, float y, float z) { Turn(Quaternion.Euler(x, y, z), Space.Self); }
		public void Rotate(Vector3 axis, float angle) { Turn(Quaternion.AngleAxis(angle, axis), Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo) { Turn(Quaternion.AngleAxis(angle, axis), relativeTo); }

		void Turn(Quaternion q, Space relativeTo) {
			if (relativeTo == Space.Self) lr = Quaternion.Normalize(lr * q);
			else rotation = Quaternion.Normalize(q * rotation);
		}

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
		}
	}
}
