/*
 * Animates the currency label counting up after coins are added. IncrementCurrencyMeter punches
 * the scale and sets a start value, a step size and a step duration. Update then adds one step
 * each time that much real time has passed. After the last step, UpdateMeter replaces the text
 * with PersistManager's stored value.
 */
using UnityEngine;

public class CurrencyMeterController : MonoBehaviour {

    // script that drives the coins / currency meter to the left and right of the screen
    tk2dTextMesh currencyValue;
    private bool doIncrement = false;
    private float tempValue;
    private float destValue = 0;
    private float currentIteration = 0;

    private float chunkedTime;
    private float chunkedValue;

    private float startTimeSinceStartup;
    private float processDelta;
    private float processTime;

    private float incrementTime = 0.5f;
    private float iterations = 15;

    void Awake()
    {
        currencyValue = GameUtils.FindChild (gameObject, "trash_currency_value").GetComponent<tk2dTextMesh>();
        UpdateMeter ();
    }


    void Start()
    {
    }


    public void IncrementCurrencyMeter(int incrementValue)
    {
        iTween.PunchScale (gameObject, iTween.Hash("x", 1.1f, "y", 1.1f, "z", 1.1f,
            "time",  1f, "easetype", iTween.EaseType.linear, "islocal", true,
            "ignoretimescale", true, "space", Space.Self));


        // Starts from the total minus the increment, so GLOBAL_TRASH_CURRENCY must already include
        // the added coins when this is called.
        tempValue = (GameParams.GLOBAL_TRASH_CURRENCY-incrementValue);
        destValue = GameParams.GLOBAL_TRASH_CURRENCY;

        incrementTime = 0.5f;
        iterations = 15;
        chunkedTime = incrementTime / iterations;
        // Float division, then ceiling: 100 coins gives 100/15 = 6.67, rounded up to 7, so the 15
        // steps show 105 before UpdateMeter replaces the text.
        chunkedValue = Mathf.Ceil(incrementValue / iterations);
   
        startTimeSinceStartup = Time.realtimeSinceStartup;

        doIncrement = true;
    }

    void Update()
    {
        if (!doIncrement) {
            return;
        }
        // Real time keeps the count running while Time.timeScale is 0, as the punch's
        // ignoretimescale does.
        processDelta = Time.realtimeSinceStartup - startTimeSinceStartup;
        startTimeSinceStartup = Time.realtimeSinceStartup;

        processTime += processDelta;

        if (processTime > chunkedTime) {
            currentIteration++;
            // Dropping the leftover time means at most one step is added per frame.
            processTime = 0;

            tempValue = tempValue+chunkedValue;
            currencyValue.text = ""+tempValue;
            currencyValue.Commit();

            if (currentIteration >= iterations) {
                doIncrement = false;
                UpdateMeter ();
                currentIteration = 0;
            }
        } 
    }

    public void UpdateMeter()
    {
        currencyValue.text = ""+PersistManager.GetGlobalTrashCurrency();
        currencyValue.Commit();
    }

	
}
