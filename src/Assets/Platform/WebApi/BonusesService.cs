/*
 * Requests the user's bonuses, or collects one bonus by id; both hand a list of bonuses to the
 * callback.
 */
using Assets.Platform.WebApi.DTO;
using System;
using System.Collections.Generic;

namespace Assets.Platform.WebApi {
    public class BonusesService : SafeServerWebApi<BonusesService> {
        public BonusesService() {

        }

        public void GetAll(Action<List<UserBonus>> callback) {
            SafeRequestAuth<List<UserBonus>>("bonuses/getAll", callback, null);
        }

        public void Collect(string bonusId, Action<List<UserBonus>> callback) {
            // The id becomes the last path segment: for id "7" the path is "bonuses/collect/7".
            SafeRequestAuth<List<UserBonus>>("bonuses/collect/" + bonusId, callback, null);
        }
    }
}
