/*
 * Sends a TwistWheelDef back to /gifts/wheel/reward as a JSON body and declares TwistWheelReward
 * as the response.
 */
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.DailyRewards;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.DailyRewards
{
    [Path("/gifts/wheel/reward"), Emits(typeof(TwistWheelReward))]
    public class PostWheelReward : PayloadAuthorizedRequest
    {
        /// <summary>
        /// Serialization happens once, at construction, so the body reflects the object's state at
        /// that moment.
        /// </summary>
        public PostWheelReward(TwistWheelDef revard) : base(Json.AsJsonString(revard)) { }

        protected override string Method  => "POST";
        protected override string MimeType => "application/json";
    }
}
