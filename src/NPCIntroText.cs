/*
 * Shows one of three tutorial hints in a speech panel and sets the panel's position and size to
 * fit that message. It destroys its own object after 30 seconds. Start reads the message choice
 * only once, so SetUseMessage and SetUseMessage2 take effect only if they are called before Start
 * runs. Message 3 takes priority over the message-2 flag, and message 1 is the default.
 */
using UnityEngine;
using UnityEngine.UI;

public class NPCIntroText : MonoBehaviour
{
    [SerializeField]
    private GameObject textPanel;
    [SerializeField]
    private Text introText;

    private Vector2 message1Size = new Vector2(182.5f, 38.6f);
    private Vector2 message2Size = new Vector2(197f, 38f);
    private Vector2 message3Size = new Vector2(155, 38f);
    /// <summary>
    /// Assigned from Vector2, so z is 0 when applied as a local position.
    /// </summary>
    private Vector3 message1PanelPos = new Vector2(-13.67f, 1.12f);
    private Vector3 message2PanelPos = new Vector2(7.7f, 1.12f);
    private Vector3 message3PanelPos = new Vector2(-12f, 2f);

    private string message1 = "Collect rescue pods to\n upgrade your ship!";
    private string message2 = "Shoot crates to reveal\nitems! This one is mine!";
    private string message3 = "Line up your shots\nfor bonus points!";
    private bool useMessage2;

    private int messageNumber;

    private const float defaultLifeTime = 30f;
    private float lifeTime;
    private float lifeRate = 1f;

    // Start is called before the first frame update
    void Start()
    {
        lifeTime = defaultLifeTime;

        if (messageNumber == 3)
        {
            introText.text = message3;
            textPanel.transform.localPosition = message3PanelPos;
            textPanel.GetComponent<RectTransform>().sizeDelta = message3Size;
        }
        else if (useMessage2)
        {
            introText.text = message2;
            
            textPanel.transform.localPosition = message2PanelPos;
            textPanel.GetComponent<RectTransform>().sizeDelta = message2Size;
        }
        else
        {
            introText.text = message1;
           
            textPanel.transform.localPosition = message1PanelPos;
            textPanel.GetComponent<RectTransform>().sizeDelta = message1Size;
        }

    }

    // Update is called once per frame
    void Update()
    {
        // At rate 1 the 30-unit lifetime ends about 30 s after Start, and the whole object is
        // destroyed.
        if (lifeTime > 0f)
        {
            // reduce life time
            lifeTime -= Time.deltaTime * lifeRate;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    public void SetUseMessage2(bool use2)
    {
        useMessage2 = use2;
    }

    /// <summary>
    /// The value is only checked against 3 in Start; any other number falls through to the
    /// message-2 flag or message 1.
    /// </summary>
    public void SetUseMessage(int messageNum)
    {
        messageNumber = messageNum;
    }

    public void DisablePanel()
    {
        // Only hides the panel. The object itself stays until its lifetime runs out.
        textPanel.SetActive(false);
    }
}
