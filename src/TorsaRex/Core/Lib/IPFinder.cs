/*
 * Declares an empty public class with no members or behavior.
 */
using System.Diagnostics.Contracts;
using Newtonsoft.Json;
using TorsaRex.Core.Lib.Model;

namespace TorsaRex.Core.Lib
{
	public class IPFinder
	{
	        
	}
}
