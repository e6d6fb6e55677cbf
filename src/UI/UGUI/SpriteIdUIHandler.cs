/*
 * Holds a string id on a GameObject as a plain inspector field.
 */
using UnityEngine;

namespace UI.UGUI {

  public class SpriteIdUIHandler : MonoBehaviour {

    public string id;
  }
}
