/*
 * A reply body with a single integer field, ab_version, filled from JSON by name.
 */
namespace APIClass{
  public class Ab_Version{
    public int ab_version;
  }
}
