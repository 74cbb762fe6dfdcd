/*
 * Wraps a delegate so a C# lambda can be passed wherever a Boo ICallable is expected.
 */
using Boo.Lang;

public delegate object CallableBody(object[] args);

public class CallableAction : Boo.Lang.ICallable {
	readonly CallableBody body;

	public CallableAction(CallableBody body){
		this.body = body;
	}

	public object Call(object[] args){
		return body(args);
	}
}
