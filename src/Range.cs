/*
 * Holds an inclusive integer interval with validity and containment checks, a text parser, and
 * pairwise addition and subtraction, plus a float pair that XML serializes as From and To
 * elements.
 */
using System;
using System.Xml.Serialization;


[Serializable]
public class Range
{


	
	public int Minimum { get; set; }
	
	public int Maximum { get; set; }

    public override string ToString()
    {
        return string.Format("{0} - {1}", Minimum, Maximum);
    } 

    public bool IsValid()
    {
        return Minimum.CompareTo(Maximum) <= 0;
    }

    public bool ContainsValue(int value)
    {
        return (Minimum.CompareTo(value) <= 0) && (value.CompareTo(Maximum) <= 0);
    }

    public bool IsInsideRange(Range range)
    {
        // True when this range lies within the given one; ContainsRange below checks the reverse,
        // and both require Minimum <= Maximum on each side.
        return this.IsValid() && range.IsValid() && range.ContainsValue(Minimum) && range.ContainsValue(Maximum);
    }	

    public bool ContainsRange(Range range)
    {
        return this.IsValid() && range.IsValid() && this.ContainsValue(range.Minimum) && this.ContainsValue(range.Maximum);
    }
	
	
	public static Range Parse(string text)
	{
		// Splitting on '-' makes "3-7" and ToString's "3 - 7" both parse to 3 through 7, while a
		// negative number adds a part and throws.
		string[] strs = text.Split('-');
		if (strs.Length != 2)	
			throw new InvalidOperationException("Text Parameter Not Valid");
		
		return new Range() { Minimum = int.Parse(strs[0]), Maximum = int.Parse(strs[1]) } ;
 	}
	
	

	
	
   /// <summary>
   /// Adds the bounds pairwise, so 1 - 3 plus 2 - 5 gives 3 - 8.
   /// </summary>
   public static Range operator + (Range l , Range r)
   {	
		return new Range () { Minimum = l.Minimum + r.Minimum , Maximum = l.Maximum + r.Maximum } ;
	}
	
	public static Range operator - (Range l, Range r)
	{
		return new Range () { Minimum = l.Minimum - r.Minimum , Maximum = l.Maximum - r.Maximum } ;
	}
	
	
	
}

public class RangeFloat{
	[XmlElement("From")]
	public float from;
	[XmlElement("To")]
	public float to;
}
