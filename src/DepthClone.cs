// 深拷贝：把引用换成完全独立的副本，物品库里的物品拿出来用时不再和库共用对象。
using System;
using System.Collections;
using System.Reflection;

public static class DepthClone
{
    /// <summary>
    /// 把 obj 换成它的深拷贝：字符串和值类型照搬，数组、列表逐个元素复制，其他对象逐个字段复制。
    /// </summary>
    public static void Clone<T>(ref T obj)
    {
        // The result replaces the caller's variable. A value type or string comes back as it was
        // passed in.
        obj = (T)Copy(obj);
    }

    static object Copy(object obj)
    {
        if (obj == null || obj is string || obj.GetType().IsValueType) return obj;
        Type type = obj.GetType();
        if (obj is Array)
        {
            // Array.Clone keeps the length and element type; each element is then swapped for its
            // own copy, so nested arrays are copied all the way down.
            Array array = (Array)((Array)obj).Clone();
            for (int i = 0; i < array.Length; i++) array.SetValue(Copy(array.GetValue(i)), i);
            return array;
        }
        if (obj is IList)
        {
            // Activator.CreateInstance needs the list type to have a parameterless constructor.
            // Only the items are carried over.
            IList list = (IList)Activator.CreateInstance(type);
            foreach (object o in (IList)obj) list.Add(Copy(o));
            return list;
        }
        // MemberwiseClone is protected, so it is called through reflection. Its shallow copy is
        // then overwritten field by field with deep copies.
        object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(obj, null);
        foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            f.SetValue(copy, Copy(f.GetValue(obj)));
        }
        return copy;
    }
}
