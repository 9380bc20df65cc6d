using UnityEngine;

namespace Actions {
// Runs its action over and over, forever.
public class Cyclic : Repeat {
	public Cyclic() {
	}

	public static Cyclic Create( SingleAction action ) {
		Cyclic cyclic = new Cyclic();
		// A count of -1 makes Repeat run forever, with an infinite duration.
		cyclic.InitWithAction(action, -1);
		return cyclic;
	}
}

}//namespace
