/*
 * Holds one chat message, its sender's nickname and two integer type codes.
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    public class ChatModel {

        public string message;

        public string userNick;

        public int chatType;
        public int chatSubType;
    }
}
