namespace BelnoNor.TreeGrid
{
    /// <summary>
    /// Turns the column names and the fields of a row into the JSON text the page script reads.
    /// </summary>
    public static class JsonSerializer
    {
        public static string ToJson(object o)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(o);
        }
    }
}
