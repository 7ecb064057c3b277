// Stand-in for UnityScript's growable Array.
namespace UnityScript.Lang {

public class Array : System.Collections.ArrayList { }

}
