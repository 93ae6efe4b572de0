/// <summary>
/// Holds a recognition outcome; SetGestureResult marks success only above 0.85 precision with a
/// name other than "none".
/// </summary>
public class GestureResult {
	public string signName;
    public float precision;
    public bool isSucceed;


    public GestureResult SetGestureResult(string signName, float precision)
    {
        this.signName = signName;
        this.precision = precision;
        this.isSucceed = precision > 0.85f ? true : false;
        if (this.signName == "none")
            this.isSucceed = false;

        return this;
    }

}
