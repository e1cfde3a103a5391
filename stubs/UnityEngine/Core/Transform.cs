// Stand-in for Unity's Transform and RectTransform (UnityEngine): hierarchy, local and world position, rotation, scale.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Position, rotation and scale of a GameObject, relative to its parent.
    /// </summary>
    public class Transform : Component
    {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        internal Transform()
        {
        }

        #region Hierarchy

        public Transform parent
        {
            get => parentT;
            set => SetParent(value);
        }

        public Transform root => parentT is null ? this : parentT.root;

        public int childCount => children.Count;

        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, unlike Unity,
        /// which throws a UnityException for a child out of bounds.
        /// </summary>
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p) => SetParent(p, true);

        /// <summary>
        /// Moves under p (null: to the root of its scene), keeping the world pose if worldPositionStays.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentT))
            {
                return;
            }
            for (var t = p; t is not null; t = t.parentT)
            {
                if (ReferenceEquals(t, this))
                {
                    return;
                }
            }
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            if (p is null)
            {
                gameObject.ownScene = RootScene;
            }
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                localScale = p is null ? ws : Divide(ws, p.lossyScale);
            }
            EngineHost.SyncTree(gameObject);
        }

        internal SceneData RootScene => root.gameObject.ownScene;

        /// <summary>
        /// Takes the place of old (a RectTransform replacing the Transform).
        /// </summary>
        internal void Replace(Transform old)
        {
            localPos = old.localPos;
            localRot = old.localRot;
            localScl = old.localScl;
            parentT = old.parentT;
            if (parentT is not null)
            {
                parentT.children[parentT.children.IndexOf(old)] = this;
            }
            children = old.children;
            children.ForEach(c => c.parentT = this);
            old.destroyed = true;
        }

        #endregion

        #region Local

        public Vector3 localPosition
        {
            get => localPos;
            set => localPos = value;
        }

        public Quaternion localRotation
        {
            get => localRot;
            set => localRot = value;
        }

        public Vector3 localScale
        {
            get => localScl;
            set => localScl = value;
        }

        public Vector3 localEulerAngles
        {
            get => localRot.eulerAngles;
            set => localRot = Quaternion.Euler(value);
        }

        #endregion

        #region World

        public Vector3 position
        {
            get => parentT is null ? localPos : parentT.TransformPoint(localPos);
            set => localPos = parentT is null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentT is null ? localRot : parentT.rotation * localRot;
            set => localRot = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 lossyScale => parentT is null ? localScl : Vector3.Scale(parentT.lossyScale, localScl);

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 right => rotation * Vector3.right;

        public Vector3 up => rotation * Vector3.up;

        public Matrix4x4 localToWorldMatrix => parentT is null
            ? Matrix4x4.TRS(localPos, localRot, localScl)
            : parentT.localToWorldMatrix * Matrix4x4.TRS(localPos, localRot, localScl);

        public Vector3 TransformPoint(Vector3 point)
        {
            var p = localPos + localRot * Vector3.Scale(localScl, point);
            return parentT is null ? p : parentT.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            if (parentT is not null)
            {
                point = parentT.InverseTransformPoint(point);
            }
            return Divide(Quaternion.Inverse(localRot) * (point - localPos), localScl);
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;

        /// <summary>
        /// Rotates by Euler angles about its own axes.
        /// </summary>
        public void Rotate(Vector3 eulers) => localRot = localRot * Quaternion.Euler(eulers);

        #endregion

        static Vector3 Divide(Vector3 a, Vector3 b)
            => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
    }

    /// <summary>
    /// The Transform of a UI element.
    /// </summary>
    public class RectTransform : Transform
    {
        /// <summary>
        /// The size is only stored and moves or resizes nothing in this stub, unlike Unity, where
        /// it sets the rect's size relative to its anchors.
        /// </summary>
        public Vector2 sizeDelta { get; set; }
    }
}
