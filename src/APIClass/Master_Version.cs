/*
 * Maps string keys to Data_Version entries of a version string and a double size, plus
 * system_guard.
 */
using System.Collections.Generic;

namespace APIClass{
  public class Master_Version{
    public Dictionary<string, Data_Version> data_version;
    public bool system_guard;

    public class Data_Version{
      public string version;
      public double size;
    }
  }
}
