/*
 * Base for native modules: each carries the module name the page uses, is initialised when
 * MainPage loads and receives that module's commands through callFunction.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Quatalia.Plugins
{
	public abstract class QuataliaPlugin
	{
		public string PluginName { get; private set; }

		public QuataliaPlugin(string name)
        {
			PluginName = name;
        }
		
		public abstract void init();
		
		public abstract void callFunction(string name, JContainer parameters);
		
		/// <summary>
		/// Both helpers forward to MainPage's static calls.
		/// </summary>
		protected void callCallback(int callbackid, JContainer json)
		{
			MainPage.callCallback(callbackid, json);
        }
        
		protected void callJavaScript(string function, params string[] parameters)
		{
			MainPage.callJavaScript(function, parameters);
        }
	}
}
