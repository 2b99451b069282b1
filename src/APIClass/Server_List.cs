/*
 * Two dictionaries: Server_List_Data entries with api_url, photon_app_id and server_name, and long
 * values in server_last_login.
 */
using System.Collections.Generic;

namespace APIClass{
  public class Server_List{
    public Dictionary<string, Server_List_Data> server_list_data;
    public Dictionary<string, long> server_last_login;

    public class Server_List_Data{
      public string api_url;
      public string photon_app_id;
      public string server_name;
    }
  }
}
