// Stand-in for Unity's Instantiate: deep-clones a GameObject hierarchy with new component instances and
// copies their serialized fields (public ones of the game's, not [NonSerialized]); references to
// objects inside the cloned hierarchy are remapped to the clones, plain [Serializable] values deep-copied.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Assembly s_StandIn = typeof(Object).Assembly;

        /// <summary>Copies the GameObject (or the component's GameObject): the copy is a root at the
        /// original's world position and rotation, with its local scale.</summary>
        internal static Object Instantiate(Object original)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject src = original as GameObject ?? ((Component)original).gameObject;

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(src, map);
            clone.name = src.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
            {
                if (pair.Key is Component sc)
                {
                    CopyFields(sc, pair.Value, sc.GetType(), map, 0);
                    ((Component)pair.Value).AfterClone(sc);
                }
            }

            clone.transform.localPosition = src.transform.position;
            clone.transform.localRotation = src.transform.rotation;
            if (clone.activeInHierarchy)
            {
                PlayerLoop.Activate(clone);
            }
            return original is Component ? map[original] : clone;
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name, false, src.m_Transform is RectTransform);
            dst.m_ActiveSelf = src.m_ActiveSelf;
            dst.tag = src.tag;
            dst.layer = src.layer;
            map[src] = dst;
            map[src.m_Transform] = dst.m_Transform;
            for (int i = 1; i < src.m_Components.Count; i++)
            {
                Component sc = src.m_Components[i];
                if (sc.m_Destroyed)
                {
                    continue;
                }
                Component dc = (Component)Activator.CreateInstance(sc.GetType(), true);
                dc.m_GameObject = dst;
                dst.m_Components.Add(dc);
                if (sc is Behaviour sb)
                {
                    ((Behaviour)dc).m_Enabled = sb.m_Enabled;
                }
                map[sc] = dc;
            }
            foreach (Transform child in src.m_Transform.m_Children)
            {
                GameObject cc = CloneTree(child.m_GameObject, map);
                cc.m_Transform.m_Parent = dst.m_Transform;
                dst.m_Transform.m_Children.Add(cc.m_Transform);
            }
            return dst;
        }

        private static bool IsBase(Type t)
        {
            return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
        }

        private static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = type; !IsBase(t); t = t.BaseType)
            {
                bool standIn = t.Assembly == s_StandIn;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(f, standIn))
                    {
                        f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
                    }
                }
            }
        }

        private static bool IsSerialized(FieldInfo f, bool standIn)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            // Only public fields of the game's types are copied here; Unity also copies private
            // fields marked SerializeField.
            if (!standIn && !f.IsPublic)
            {
                return false;
            }
            return IsSerializableType(f.FieldType);
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(t.GetGenericArguments()[0]);
            }
            if (t.IsInterface || t.IsAbstract || t.IsGenericType || typeof(Delegate).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly)
            {
                return false;
            }
            return t.Assembly == s_StandIn || t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null)
            {
                // A null field stays null in this stub; Unity's serializer gives a null field of a
                // plain Serializable class a new instance.
                return null;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            Type t = v.GetType();
            if (t.IsValueType || v is string)
            {
                return v;
            }
            if (depth > 10)
            {
                return null;
            }
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                }
                return na;
            }
            if (v is IList list)
            {
                IList nl = (IList)Activator.CreateInstance(t);
                foreach (object item in list)
                {
                    nl.Add(CopyValue(item, map, depth + 1));
                }
                return nl;
            }
            object copy;
            try
            {
                copy = Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            }
            CopyFields(v, copy, t, map, depth + 1);
            return copy;
        }
    }
}
