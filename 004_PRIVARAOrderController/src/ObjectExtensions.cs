namespace PRIVARA.OrderController
{
    internal static class ObjectExtensions
    {
        /// <summary>
        /// The name of the one property of an anonymous object: new { this.Dirty }.GetPropertyName()
        /// gives "Dirty".
        /// </summary>
        public static string GetPropertyName<T>(this T in_object)
        {
            return typeof(T).GetProperties()[0].Name;
        }
    }
}
