/*
 * Holds a System.Net web request, its response and an error message, all of which start out null.
 */
using UnityEngine;
using System.Net;
using LitJson;

/// <summary>
/// Request state.
/// </summary>
public class RequestState
{

	public WebRequest webRequest;
	public WebResponse webResponse;
	public string errorMessage;

	public RequestState ()
	{
		this.webRequest = null;
		this.webResponse = null;
		this.errorMessage = null;
	}
}
