using System;

namespace com.beltelor.LORVARELLib.Functional {
  public class Try {
    public readonly Option<Exception> exception;

    public Try(Option<Exception> exception) { this.exception = exception; }
  }
}
