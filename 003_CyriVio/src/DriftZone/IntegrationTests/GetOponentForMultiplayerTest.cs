/*
 * Runs an integration test on start. It asks m_php for an opponent matching the configured id,
 * score, spread, level and track, then fetches that opponent's ghost for the same level and track,
 * and passes only if both steps succeed. Progress is logged on one 0-to-1 scale, with the search
 * filling the first half and the ghost download the second.
 */
using UnityEngine;

namespace DriftZone.IntegrationTests
{
    public class GetOponentForMultiplayerTest : MonoBehaviour
    {
        [SerializeField]
        protected PHPBinding m_php;
        [SerializeField]
        protected int m_id;
        [SerializeField]
        protected int m_score;
        [SerializeField]
        protected int m_spread;
        [SerializeField]
        private GamePlay.Level.LevelType m_level;
        [SerializeField]
        protected int m_track;

        private void Start()
        {
            // Fails at once without a binding, since every later step calls through m_php.
            if (m_php == null)
            {
                Debug.Log("PHP is not attached");
                IntegrationTest.Fail();
                return;
            }
            m_php.FetchOponent(m_id.ToString(), m_score, m_spread, (int)m_level, m_track,
                (user) =>
                {
                    // A null user means no opponent was found, so the ghost request is made only
                    // for a found user.
                    if (user != null)
                        m_php.GetLevelGhost(user.Id.ToString(), (int)m_level, m_track, (succes, settings, data) =>
                        {
                            if (succes)
                                IntegrationTest.Pass(gameObject);
                            else
                            {
                                Debug.Log("#PHP# getting data Failed");
                                IntegrationTest.Fail(gameObject);
                            }
                        },
                        (ratio) => { Debug.Log(0.5f + 0.5f * ratio); } );
                    else
                    {
                        Debug.Log("#PHP# Searching Failed");
                        IntegrationTest.Fail(gameObject);
                    }

                },
                (ratio) => { Debug.Log(0.5f * ratio); } );
        }
    }

}
