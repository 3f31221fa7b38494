/*
 * Calls the named method on parentObject's components through SendMessage.
 */
using UnityEngine;

public class ParentExecuteFunction : MonoBehaviour {

	public GameObject parentObject;

	public void ParentExecute(string functionName){
		parentObject.SendMessage (functionName);
	}

}
