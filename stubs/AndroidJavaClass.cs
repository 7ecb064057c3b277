// Stand-in for the Android host app and its store: each static call is printed and kept. Nothing answers.
using System;
using System.Collections.Generic;

namespace UnityEngine {

public class AndroidJavaClass : IDisposable {
	public static List<string> calls = new List<string>();
	string className;
	public AndroidJavaClass(string className) { this.className = className; }
	public void CallStatic(string methodName, params object[] args) {
		string call = className + "." + methodName + "(" + string.Join(", ", args) + ")";
		Console.WriteLine("host: " + call);
		calls.Add(call);
	}
	public void Dispose() { }
}

}
