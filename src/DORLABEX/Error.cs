/*
 * Helpers that throw a plain System.Exception, either with no message or with one built by
 * string.Format from a format string and arguments.
 */
using System;

namespace DORLABEX {
public static class Error {
  public static void Throw() {
    throw new Exception();
  }

  public static void Throw(string iMessage) {
    var e = new Exception(/* message= */ iMessage);
    throw e;
  }
  
  public static void Throw(string iMessage, params object[] iArgs) {
    var message = string.Format(/* format= */ iMessage, /* args= */ iArgs);
    Throw(iMessage: message); 
  }
}
}  // DORLABEX
