/*
 * Converts DateTime and DateTime? values to and from JSON integers counting microseconds since the
 * Unix epoch in UTC. Writing turns the value into UTC first. Reading returns local time. A JSON
 * null reads as null for DateTime? and as default(DateTime) for DateTime.
 */
using System;
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    public class MicrosecondEpochConverter : JsonConverter
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(DateTime) || objectType == typeof(DateTime?);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            DateTime dateTime = ((DateTime)value).ToUniversalTime();
            // A tick is 100 ns, so dividing by 10 gives microseconds; for example, 1.5 s after the
            // epoch is 15,000,000 ticks and is written as 1,500,000.
            writer.WriteValue((dateTime - Epoch).Ticks / 10);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                if (objectType == typeof(DateTime?))
                {
                    return null;
                }

                return default(DateTime);
            }

            long microseconds = Convert.ToInt64(reader.Value);
            // Multiplying by 10 turns microseconds back into ticks, so 1,000,000 reads as one
            // second after the epoch. The result is then shifted to local time.
            return Epoch.AddTicks(microseconds * 10).ToLocalTime();
        }
    }
}
