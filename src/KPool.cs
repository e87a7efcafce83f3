using System.Collections.Generic;
using UnityEngine;

namespace Weltavex
{
    /// <summary>
    /// Reuses copies of prefabs: Despawn hides a copy and keeps it for the next Spawn of the same
    /// prefab.
    /// </summary>
    public static class KPool
    {
        // Hidden copies ready for reuse, by prefab.
        private static readonly Dictionary<Component, Stack<Component>> _FreeDic = new Dictionary<Component, Stack<Component>>();
        // The prefab each copy was made from.
        private static readonly Dictionary<Component, Component> _PrefabDic = new Dictionary<Component, Component>();

        /// <summary>
        /// A shown copy of prefab at position and rotation: world ones, or local ones under parent
        /// when a parent is given.
        /// </summary>
        public static T Spawn<T>(T prefab, Vector3 position, Quaternion rotation, Transform parent = null) where T : Component
        {
            Component instance = null;
            Stack<Component> freeStack;
            if (_FreeDic.TryGetValue(prefab, out freeStack))
            {
                // Copies destroyed with their scene are skipped.
                while (instance == null && freeStack.Count > 0)
                {
                    instance = freeStack.Pop();
                }
            }
            if (instance == null)
            {
                instance = Object.Instantiate(prefab);
                _PrefabDic[instance] = prefab;
            }
            Transform trans = instance.transform;
            trans.SetParent(parent, false);
            if (parent != null)
            {
                trans.localPosition = position;
                trans.localRotation = rotation;
            }
            else
            {
                trans.position = position;
                trans.rotation = rotation;
            }
            instance.gameObject.SetActive(true);
            return (T)instance;
        }

        /// <summary>
        /// Hides the copy and keeps it for reuse. It leaves its parent, so showing the parent's
        /// children does not show it again. An object not made by Spawn is destroyed.
        /// </summary>
        public static void Despawn<T>(T instance) where T : Component
        {
            Component copy = instance;
            if (copy == null)
            {
                return;
            }
            Component prefab;
            if (!_PrefabDic.TryGetValue(copy, out prefab))
            {
                Object.Destroy(copy.gameObject);
                return;
            }
            Stack<Component> freeStack;
            if (!_FreeDic.TryGetValue(prefab, out freeStack))
            {
                freeStack = new Stack<Component>();
                _FreeDic[prefab] = freeStack;
            }
            if (freeStack.Contains(copy))
            {
                return;
            }
            copy.gameObject.SetActive(false);
            copy.transform.SetParent(null, false);
            freeStack.Push(copy);
        }
    }
}
