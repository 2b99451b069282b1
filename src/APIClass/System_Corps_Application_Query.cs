using System.Collections.Generic;

namespace APIClass{
  public class System_Corps_Application_Query{
    public Dictionary<string, object> corps_application_query;
  }
}
