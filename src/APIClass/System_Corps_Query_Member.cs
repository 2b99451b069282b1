/*
 * Maps string keys to Corps_Member rows with position, a nested Nickname, lv and login_at as a
 * long.
 */
using System.Collections.Generic;

namespace APIClass{
  public class System_Corps_Query_Member{
    public Dictionary<string, Corps_Member> corps_member;

    public class Corps_Member{
      public int position;
      public Nickname nickname;
      public int lv;
      public long login_at;
    }
  }
}
