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
                obj = obj.GetType().GetProperty(name)?.GetValue(obj);
            }
            return obj;
        }
    }
}
