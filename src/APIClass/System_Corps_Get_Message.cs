/*
 * Maps string keys to message_data entries: create_date as a long, corps_message text and a nested
 * Nickname.
 */
using System.Collections.Generic;

namespace APIClass{
  public class System_Corps_Get_Message{
    public Dictionary<string, message_data> corps_get_message_data;

    public class message_data{
      public long create_date;
      public string corps_message;
      public Nickname nickname;
    }
  }
}
