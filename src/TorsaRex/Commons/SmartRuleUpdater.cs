/*
 * Keeps the server's copy of an installation's smart rules in step with the local rule manager.
 * DeleteRule and UpdateRule record the attempted action, take a JSON snapshot of all rules, and
 * send a request carrying the stored last-updated value. The reply handler saves the snapshot on
 * any 2xx status, posts the full rule set on 412, and otherwise raises Error. The pending action
 * lives in three fields; RetryLastAction replays them, SaveLastState and RestoreLastState persist
 * them, and ClearLastState resets them and raises Success.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using TorsaRex.Core.Lib;
using TorsaRex.Core.Lib.IFTTT;

namespace TorsaRex.Commons
{
    public class SmartRuleUpdater
    {
        private IftttManager iftttManager;
        
        /// <summary>
        /// Zero ids and a null list mean that no action is pending.
        /// </summary>
        private long lastInstId;
        private long lastDeletedId;
        private IEnumerable<long> lastUpdatedIds;
        
        public Api.Response Response { get; set; }
        
        public event EventHandler Error;
        public event EventHandler Success;

        public SmartRuleUpdater(IftttManager iftttManager)
        {
            this.iftttManager = iftttManager;
        }

        public void DeleteRule(long instId, long ruleId)
        {
            lastInstId = instId;
            lastDeletedId = ruleId;
            
            // This full-rule snapshot is saved to storage only once the server accepts the change.
            var completeJson = iftttManager.ToJson(null);
            
            var api = new Api(Api.Command.SmartRules2);
            api
                .AddHeader("X-TorsaRex-LastTimeUpdated", Storage.GetSmartRulesLastUpdated(instId))
                .DeleteAsync(instId.ToInvariantString(), response => HandleSmartRules2Response(instId, response, completeJson), 
                    "rule-id", ruleId);
        }

        public void UpdateRule(long instId, IEnumerable<long> ruleIds)
        {
            lastInstId = instId;
            lastUpdatedIds = ruleIds;
            
            var completeJson = iftttManager.ToJson(null);
            
            var api = new Api(Api.Command.SmartRules2);
            api
                .AddHeader("X-TorsaRex-LastTimeUpdated", Storage.GetSmartRulesLastUpdated(instId))
                .PutAsync(instId.ToInvariantString(), response => HandleSmartRules2Response(instId, response, completeJson), 
                    "smartRules", iftttManager.ToJson(ruleIds));
        }

        public void RetryLastAction()
        {
            if (lastInstId == 0)
                return;
            
            // Each send method sets only its own field, so if neither call has succeeded since,
            // both actions are replayed, the delete first.
            if(lastDeletedId != 0)
                DeleteRule(lastInstId, lastDeletedId);
            if(lastUpdatedIds != null)
                UpdateRule(lastInstId, lastUpdatedIds);
        }

        public void RestorePreviousRules()
        {
            // This reloads the rules for Storage.InstallationID rather than lastInstId, and
            // ClearLastState also raises Success.
            iftttManager.FromJson(Storage.GetSmartRulesJson(Storage.InstallationID), false);
            ClearLastState();
        }

        protected virtual void OnError(Api.Response response)
        {
            // Response is set only when Error has subscribers, so handlers can read the failed
            // reply from it.
            if (Error != null)
            {
                Response = response;
                Error(this, EventArgs.Empty);
            }
        }

        private void HandleSmartRules2Response(long instId, Api.Response response, string completeJson)
        {
            // The integer division matches any 2xx status; for example, 204/100 gives 2.
            if (response.Code/100 == 2)
            {
                Storage.SetSmartRulesJson(instId, completeJson);
                ClearLastState();
                return;
            }
            // On 412 Precondition Failed, the whole snapshot is posted instead of reporting an
            // error.
            if (response.Code == 412)
            {
                PostAllRules(instId, completeJson);
                return;
            }
            
            OnError(response);
        }

        private void PostAllRules(long instId, string completeJson)
        {
            new Api(Api.Command.SmartRules2)
                .AddHeader("X-TorsaRex-LastTimeUpdated", Storage.GetSmartRulesLastUpdated(instId))
                .PostAsync(instId.ToInvariantString(), response =>
                {
                    if(response.Code/100 == 2)
                    {
                        Storage.SetSmartRulesJson(instId, completeJson);
                        // Only this full-post path stores the server's new last-updated header.
                        Storage.SetSmartRulesLastUpdated(instId, response.Headers["X-TorsaRex-LastTimeUpdated"]);
                        ClearLastState();
                    }
                    else
                    {
                        OnError(response);
                    }
                },
                    "smartRules", completeJson);
        }

        public string SaveLastState()
        {
            return JsonConvert.SerializeObject(new {
                LastInstId = lastInstId,
                LastDeletedId = lastDeletedId,
                LastUpdatedIds = lastUpdatedIds});
        }

        public void RestoreLastState(string json)
        {
            // The template types the fields: ids are 64-bit.
            var anonTypeTemplate = new { LastInstId = 0L, LastDeletedId = 0L, LastUpdatedIds = (IEnumerable<long>)null };
            // Properties missing from the JSON keep their template values, so nothing is left
            // pending.
            var safeJson = JsonConvert.DeserializeAnonymousType(json, anonTypeTemplate);
            
            lastInstId = safeJson.LastInstId;
            lastDeletedId = safeJson.LastDeletedId;
            lastUpdatedIds = safeJson.LastUpdatedIds;
        }
        
        private void ClearLastState()
        {
            lastInstId = 0;
            lastDeletedId = 0;
            lastUpdatedIds = null;
            
            // Success is raised on every clear, including after RestorePreviousRules, and not only
            // after a server reply.
            if (Success != null)
                Success(this, EventArgs.Empty);
        }
    }
}
