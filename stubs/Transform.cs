// Stand-in for the Unity engine, not the engine: Transform and RectTransform. A child's world
// position is its parent's plus its local position; rotation turns about z alone.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion rotation;
        public Transform parent => parentTransform;

        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform is null ? value : value - parentTransform.position;
        }

        /// <summary>The tank's nose: y turned by the rotation.</summary>
        public Vector3 up
        {
            get
            {
                float radians = rotation.z / Mathf.Rad2Deg;
                return new Vector3(-(float)Math.Sin(radians), (float)Math.Cos(radians), 0);
            }
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) position = world;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) { rotation.z += zAngle; }

        public void Translate(Vector3 translation, Space relativeTo) { position = position + translation; }

        internal virtual void CopyFrom(Transform source)
        {
            localPosition = source.localPosition;
            rotation = source.rotation;
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>The size of the rect; panels set it so that their children know their bounds.</summary>
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Rect rect => new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y);

        internal override void CopyFrom(Transform source)
        {
            base.CopyFrom(source);
            if (source is RectTransform r) sizeDelta = r.sizeDelta;
        }
    }
}
