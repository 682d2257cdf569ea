/*
 * GET request to the anonymous auth path. It sends this device's unique identifier as the deviceId
 * query value, captured once when the request is created.
 */
using System.Collections.Generic;
using UnityEngine;
using ObvaRix.Mars.Models.Auth;
using ObvaRix.Mars.Net.Http.Attributes;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Net.Http.Requests.Auth {
	[Path("/auth/anonymous")]
	[Emits(typeof(AuthResult))]
	public class GetAnonymousAuth : BaseHttpRequest {
		private const string DeviceIdKey="deviceId";
		
		private readonly string deviceId;
		
		public GetAnonymousAuth() {
			deviceId = SystemInfo.deviceUniqueIdentifier;
		}
		
		/// <summary>
		/// Starts from the base query map, or a new one when the base returns null, so deviceId is
		/// always added.
		/// </summary>
		protected override Dictionary<string, string> QueryVariables {
			get {
				var result = base.QueryVariables ?? new Dictionary<string, string>(1);
				result.Add(DeviceIdKey, deviceId);
				return result;
			}
		}

		protected override string Method => Methods.Get;
	}
}
