using System.Collections;
using System;

/// <summary>
/// Holds the arguments of a deferred request; responseType keeps T so the request can be replayed
/// through reflection.
/// </summary>
public class ApiHandlerHelper {

	public BaseManager manager;
	public Hashtable hashtable;
	public string endUrl;
	public bool ifHeaderRequired;
	public Type responseType;
	public byte[] imageData;

	public void StoreGenerticType<T>()
	{
		responseType = typeof(T);
	}

	public ApiHandlerHelper(BaseManager manager, Hashtable hashTable, string endUrl, bool ifHeaderRequired, byte[] data = null)
	{
		this.manager = manager;
		hashtable = hashTable;
		this.endUrl = endUrl;
		this.ifHeaderRequired = ifHeaderRequired;
		imageData = data;
	}
}
