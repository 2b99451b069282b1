/*
 * Maps string keys to Application_Data holding a nested Nickname, lv, power and login_at as a
 * long.
 */
using System.Collections.Generic;

namespace APIClass{
  public class System_Corps_Application_Query{
    public Dictionary<string, Application_Data> corps_application_query;

    public class Application_Data{
      public Nickname nickname;
      public int lv;
      public int power;
      public long login_at;
    }
  }
}
