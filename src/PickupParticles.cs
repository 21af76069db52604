/*
 * A short-lived pickup effect that can show three panels briefly and removes itself after one
 * second. Whether the panels appear depends on the player's GetHideSUR setting, which is read once
 * in Start.
 */
using UnityEngine;

public class PickupParticles : MonoBehaviour
{
    private PlayerController playerController;
    [SerializeField] private GameObject signalPanel;
    [SerializeField] private GameObject updatePanel;
    [SerializeField] private GameObject resolvePanel;
    private float defaultSignalTime = 0.4f;
    private float defaultUpdateTime = 0.4f;
    private float defaultResolveTime = 0.6f;
    private float signalTime;
    private float updateTime;
    private float resolveTime;
    private const float defaultLifeTime = 1f;
    private float lifeTime;

    private void Start() {
        playerController = GameObject.Find("Player1").GetComponent<PlayerController>();

        // When the panels are hidden, their timers stay at zero, so Update switches all three
        // panels off from the first frame.
        if(!playerController.GetHideSUR()) {
            signalPanel.SetActive(true);
            updatePanel.SetActive(true);
            resolvePanel.SetActive(true);
            signalTime = defaultSignalTime;
            updateTime = defaultUpdateTime;
            resolveTime = defaultResolveTime;    
        }
        
        lifeTime = defaultLifeTime;
    }

    /// <summary>
    /// Each panel turns off once its own timer runs out: signal and update after 0.4 seconds and
    /// resolve after 0.6 seconds, all before the object is destroyed at one second.
    /// </summary>
    private void Update() {
        if(signalTime > 0) {
            signalTime -= Time.deltaTime;
        } else {
            signalPanel.SetActive(false);
        }

        if(updateTime > 0) {
            updateTime -= Time.deltaTime;
        } else {
            updatePanel.SetActive(false);
        }

        if(resolveTime > 0) {
            resolveTime -= Time.deltaTime;
        } else {
            resolvePanel.SetActive(false);
        }

        if(lifeTime > 0) {
            lifeTime -= Time.deltaTime;
        } else {
            Destroy(gameObject);
        }
    }
}
