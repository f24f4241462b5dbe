/*
 * Defines a callback type that takes a JSON request object and a response token, which may be any
 * JSON value.
 */
using Newtonsoft.Json.Linq;

namespace RepetierServerConnector
{
	public delegate void RServerCallback(JObject request, JToken response);
}
