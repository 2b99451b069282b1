/*
 * Maps each string key to a Mail_List_Data holding only an int state.
 */
using System.Collections.Generic;

namespace APIClass{
  public class Mail_List{
    public Dictionary<string, Mail_List_Data> mail_list_data;

    public class Mail_List_Data{
      public int state;
    }
  }
}
