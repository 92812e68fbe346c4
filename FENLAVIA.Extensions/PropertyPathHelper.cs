using System.Reflection;

namespace FENLAVIA.Extensions
{
    /// <summary>
    /// Значение по пути свойств через точку, например "SimsMod.AboutFile.Name".
    /// </summary>
    public static class PropertyPathHelper
    {
        public static object GetValue(object obj, string path)
        {
            foreach (var name in path.Split('.'))
            {
                if (obj == null) return null;
                // The most derived property of that name, as a binding takes it, where a subclass
                // hides the base one.
                PropertyInfo property = null;
                for (var type = obj.GetType(); property == null && type != null; type = type.BaseType)
                    property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                obj = property?.GetValue(obj);
            }
            return obj;
        }
    }
}
