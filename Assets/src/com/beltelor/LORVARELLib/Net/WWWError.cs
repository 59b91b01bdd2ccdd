/*
 * Holds the WWW request it is constructed with in a read-only field.
 */
using UnityEngine;

namespace com.beltelor.LORVARELLib.Net {
  public class WWWError {
    public readonly WWW www;

    public WWWError(WWW www) { this.www = www; }
  }
}
