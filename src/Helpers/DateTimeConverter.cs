/*
 * Json.NET date converter using ISO 8601 with seconds and a numeric UTC offset.
 */
using Newtonsoft.Json.Converters;

namespace RalroLix.Helpers
{
    public class DateTimeConverter : IsoDateTimeConverter
    {
        public DateTimeConverter()
        {
            DateTimeFormat = "yyyy-MM-ddTHH:mm:sszzz";
        }
    }
}
