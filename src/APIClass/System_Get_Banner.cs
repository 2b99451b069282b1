/*
 * Values are typed object, so Newtonsoft leaves nested JSON objects and arrays in them as JObject
 * and JArray.
 */
using System.Collections.Generic;

namespace APIClass{
  public class System_Get_Banner{
    public Dictionary<string, object> banner_data;
  }
}
