/*
 * Converts numbers, vectors, rects and arrays to and from delimited text, and adds three math
 * helpers: a textured quad mesh, an iterative square root and a capped step toward a target.
 * Vector components are separated by "," and array entries by "~". Text that fails to parse
 * becomes zero or an empty result instead of throwing. Vector and rect text uses the invariant
 * culture in both directions, while the float array methods use the current culture.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class UTILITY : MonoBehaviour {

    // Arrays seperated by a specific character 
    private string ARRAYDIVIDER = "~";
    /// <summary>
    /// Splitting uses only the first character of each divider, while joining writes the whole
    /// string, so a divider must stay one character long for written text to read back.
    /// </summary>
    private string VECTORDIVIDER = ",";

    /// <summary>
    /// Builds a quad centred on the origin in the XY plane. Its corners sit at plus and minus width
    /// and height, so the quad is twice the rect's size, and the rect's x and y only offset the
    /// UVs. For Rect(0.5,0.5,0.25,0.25) the quad spans -0.25..0.25 on each axis and samples UVs
    /// 0.5..0.75.
    /// </summary>
    public Mesh RECT_MESH(Rect dimensions) {
        Mesh m                  = new Mesh();
        Vector3[] vertices      = new Vector3[4];
        vertices[0]             = new Vector3(dimensions.width,  dimensions.height, 0);
        vertices[1]             = new Vector3(-dimensions.width, dimensions.height, 0);
        vertices[2]             = new Vector3(-dimensions.width,-dimensions.height, 0);
        vertices[3]             = new Vector3( dimensions.width,-dimensions.height, 0);
        Vector2[] uvs           = new Vector2[4];
        uvs[0]                  = new Vector2(dimensions.x + dimensions.width,dimensions.y + dimensions.height);
        uvs[1]                  = new Vector2(dimensions.x,dimensions.y + dimensions.height);
        uvs[2]                  = new Vector2(dimensions.x,dimensions.y);
        uvs[3]                  = new Vector2(dimensions.x + dimensions.width,dimensions.y);
        // The two triangles, 2-1-0 and 0-3-2, share the diagonal from vertex 0 to vertex 2. Their
        // winding decides which side faces out and the normals RecalculateNormals derives.
        int[] tris              = new int[6];
        tris[0]                 = 2;
        tris[1]                 = 1;
        tris[2]                 = 0;
        tris[3]                 = 0;   //Good triangle
        tris[4]                 = 3;
        tris[5]                 = 2;

        m.vertices              = vertices;
        m.uv                    = uvs;
        m.triangles             = tris;
        m.RecalculateNormals ();
        return m;
    }

    /// <summary>
    /// Newton's method: the start doubles from 0.1 until its square exceeds the number, which
    /// leaves it between the root and twice the root for inputs of at least 0.01. Ten steps of y =
    /// (n/y + y)/2 follow. For 9 the start runs 0.1, 0.2, ..., 3.2 (3.2² = 10.24), and the first
    /// step gives (2.8125 + 3.2)/2 = 3.00625.
    /// </summary>
    public float SquareRootFloat(float number) {
        float y                 = 0;
        float guess             = 0;

        if (number == 0) { return 0; }

        float start             = 0.1f;

        while (start * start <= number) {
            start *= 2f;

        }

        y                       = start;
        for (int i = 0; i < 10; i++) {
            guess = number;
            guess /= y;     //Divide n by y
            guess += y;     //Add y
            guess /= 2;     //Divide by 2
            y = guess;      //Update y

        }
        return guess;
    }

    /// <summary>
    /// Moves Current toward Target by DeltaTime * InterpSpeed along a straight line and snaps to
    /// Target once a step would reach or pass it. From (0,0,0) toward (1,0,0) at speed 2, DeltaTime
    /// 0.3 returns (0.6,0,0). DeltaTime 0.6 gives a step of 1.2, which is past the distance of 1,
    /// so it returns Target.
    /// </summary>
    public Vector3 InterpolateStepOverTime
    (Vector3 Current, Vector3 Target, float DeltaTime, float InterpSpeed) {
        //ONLY TAKES THE PASSED DELTA TIME
        Vector3 direction           = Target - Current;
        // An early return when already at Target also avoids normalizing a zero vector.
        if (direction.sqrMagnitude < Mathf.Epsilon) { 
            return Target;
        }
        //Normalize (see unit circle)


        Vector3 NormalizedDirection = Vector3.Normalize(direction);

        //Smoothly Change Direction
        Vector3 DeltaMove           = DeltaTime * InterpSpeed * NormalizedDirection;

        //Add this small change to the current position.
        //Remember we never change Current - we NEED it to stay the same
        Vector3 NewPosition         = Current + DeltaMove;

        //Now check to see if we've lerped past the target
        if ((Vector3.Dot(NewPosition - Current, (Target - Current).normalized)/ (Target - Current).magnitude) >= 1 ) {
            // The step projected on the direction, divided by the remaining distance, is the
            // fraction of the gap covered. A value of 1 or more means Target was reached or
            // passed.
            NewPosition = Target;
        }

        return NewPosition;

    }

    public int STRING_TO_INT(string input) {
        int result;
        bool success = int.TryParse(input,out result);
        if (success == false) {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// Only the exact lowercase text "false" gives false. "False", an empty string and null all
    /// give true.
    /// </summary>
    public bool STRING_TO_BOOL(string input) {
        return (input == "false") ? false : true;
    }

    /// <summary>
    /// Parses with the current culture, so the decimal separator follows the device locale. Failure
    /// yields 0.
    /// </summary>
    public float STRING_TO_FLOAT(string input) {
        float result;
        bool success = float.TryParse(input, out result);
        if (success == false) {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// Reads the form VECTOR3_TO_STRING writes, such as "(1.5,2,-3)". Every parenthesis is stripped
    /// and the rest is split on commas. Fewer than three parts gives zero and extra parts are
    /// ignored. Each bad part becomes 0 on its own, so "(1,abc,3)" yields (1,0,3).
    /// </summary>
    public Vector3 STRING_TO_VECTOR3(string input) {
        input                       = input.Replace("(", string.Empty);
        input                       = input.Replace(")", string.Empty);
        string[] input_values       = input.Split(VECTORDIVIDER[0]);

        if (input_values.Length < 3) {
            return Vector3.zero;
        }

        float x;
        bool success                = float.TryParse(input_values[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x);
        if (success == false) {
            x                       = 0;
        }
        float y;
        success                     = float.TryParse(input_values[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
        if (success == false) {
            y                       = 0;
        }
        float z;
        success                     = float.TryParse(input_values[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z);
        if (success == false) {
            z                       = 0;
        }

        return new Vector3(x,y,z);
    }

    public string VECTOR3_TO_STRING(Vector3 vector3) {
        return ("(" + vector3.x.ToString(CultureInfo.InvariantCulture) + VECTORDIVIDER + vector3.y.ToString(CultureInfo.InvariantCulture) + VECTORDIVIDER + vector3.z.ToString(CultureInfo.InvariantCulture) + ")");
    }

    /// <summary>
    /// Strips every parenthesis, splits on "~" and parses each piece as a Vector3. Empty pieces,
    /// such as from a trailing "~", are skipped, so "(1,2,3)~(4,5,6)~" gives two vectors.
    /// </summary>
    public Vector3[] STRING_TO_VECTOR3_ARRAY(string input) {
        input                       = input.Replace("(", string.Empty);
        input                       = input.Replace(")", string.Empty);
        string[] vector_array       = input.Split(ARRAYDIVIDER[0]);
        List<Vector3> vectors       = new List<Vector3>();
        for (int i = 0; i < vector_array.Length; i++) {
            //Ignore Empty values
            if (string.IsNullOrEmpty(vector_array[i])) {
                continue;
            }
            vectors.Add(STRING_TO_VECTOR3(vector_array[i]));
        }
        return vectors.ToArray();
    }

    /// <summary>
    /// Parentheses are not stripped here, so "(1,2)" fails on both parts and gives (0,0). Input
    /// must be the bare "1,2" form VECTOR2_TO_STRING writes.
    /// </summary>
    public Vector2 STRING_TO_VECTOR2(string input) {
        string[] input_values       = input.Split(VECTORDIVIDER[0]);

        if (input_values.Length < 2) {
            return Vector2.zero;
        }

        float x;
        bool success                = float.TryParse(input_values[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x);
        if (success == false) {
            x                       = 0;
        }
        float y;
        success                     = float.TryParse(input_values[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
        if (success == false) {
            y                       = 0;
        }

        return new Vector2(x, y);

    }

    public string VECTOR2_TO_STRING(Vector2 vector2) {
        return (vector2.x.ToString(CultureInfo.InvariantCulture) + VECTORDIVIDER + vector2.y.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// All or nothing: any piece that fails to parse makes the whole result an empty array. That
    /// includes the empty piece from empty text or a trailing "~". "3~1~4" gives {3,1,4}.
    /// </summary>
    public int[] STRING_TO_INT_ARRAY(string str) {
        string[] string_values     = str.Split(ARRAYDIVIDER[0]);
        int[] int_array            = new int[string_values.Length];
        int int_value              = 0;
        for (int i = 0; i < string_values.Length; i++) {
            bool success          = int.TryParse(string_values[i], out int_value);
            if (success == false) {
                return new int[0];
            }
            int_array[i]           = int_value;
        }
        return int_array;
    }

    /// <summary>
    /// Joins with "~" and writes no trailing divider, so {3,1,4} gives "3~1~4". An empty array
    /// gives empty text, which STRING_TO_INT_ARRAY reads back as an empty array.
    /// </summary>
    public string INT_ARRAY_TO_STRING(int[] int_array) {
        if (int_array.Length < 1) { return string.Empty; }       //No Output for empty/invald parameters

        int index                   = 0;
        string string_values        = int_array[index].ToString();
        index++;
        while (index < int_array.Length) {
            string_values           = string_values + ARRAYDIVIDER + int_array[index].ToString();
            index++;
        }
        return string_values;
    }

    /// <summary>
    /// Follows the same all-or-nothing rule as the int version. Parsing and FLOAT_ARRAY_TO_STRING
    /// both use the current culture, so text must be read under the decimal separator it was
    /// written with.
    /// </summary>
    public float[] STRING_TO_FLOAT_ARRAY(string str) {
        string[] string_values        = str.Split(ARRAYDIVIDER[0]);
        float[] float_array           = new float[string_values.Length];
        float float_value             = 0;
        for (int i = 0; i < string_values.Length; i++) {
            bool success              = float.TryParse(string_values[i], out float_value);
            if (success == false) {
                return new float[0];
            }
            float_array[i]            = float_value;
        }
        return float_array;
    }

    public string FLOAT_ARRAY_TO_STRING(float[] float_array) {
        if (float_array.Length < 1) { return string.Empty; }       //No Output for empty/invald parameters

        int index                   = 0;
        string string_values        = float_array[index].ToString();
        index++;
        while (index < float_array.Length) {
            string_values           = string_values + ARRAYDIVIDER + float_array[index].ToString();
            index++;
        }
        return string_values;
    }

    /// <summary>
    /// Empty text yields zero entries, not one empty entry. An element that itself contains "~" is
    /// split apart on reading.
    /// </summary>
    public string[] STRING_TO_STRING_ARRAY(string str) {
        if (str.Length < 1) { return new string[0]; }              //No Values for an empty string
        string[] string_values     = str.Split(ARRAYDIVIDER[0]);
        return string_values;
    }

    public string STRING_ARRAY_TO_STRING(string[] string_array) {
        if (string_array.Length < 1) { return string.Empty; }       //No Output for empty/invald parameters

        int index                   = 0;
        string string_values        = string_array[index];
        index++;
        while (index < string_array.Length) {
            string_values           = string_values + ARRAYDIVIDER + string_array[index];
            index++;
        }
        return string_values;
    }

    /// <summary>
    /// Reads the x,y,width,height text RECT_TO_STRING writes. Fewer than four parts gives a zero
    /// rect, and each bad part becomes 0 on its own.
    /// </summary>
    public Rect STRING_TO_RECT(string input) {
        string[] input_values       = input.Split(VECTORDIVIDER[0]);

        if (input_values.Length < 4) {
            return new Rect(0,0,0,0);
        }

        float x;
        bool success                = float.TryParse(input_values[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x);
        if (success == false) {
            x                       = 0;
        }
        float y;
        success                     = float.TryParse(input_values[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
        if (success == false) {
            y                       = 0;
        }
        float width;
        success = float.TryParse(input_values[2], NumberStyles.Float, CultureInfo.InvariantCulture, out width);
        if (success == false) {
            width = 0;
        }
        float height;
        success                     = float.TryParse(input_values[3], NumberStyles.Float, CultureInfo.InvariantCulture, out height);
        if (success == false) {
            height                  = 0;
        }

        return new Rect(x, y, width, height);
    }

    public string RECT_TO_STRING(Rect rect) {
        return (rect.x.ToString(CultureInfo.InvariantCulture) + VECTORDIVIDER + rect.y.ToString(CultureInfo.InvariantCulture) + VECTORDIVIDER + rect.width.ToString(CultureInfo.InvariantCulture) + VECTORDIVIDER + rect.height.ToString(CultureInfo.InvariantCulture));
    }

/*** Utility ***/
    public int TIME_IN_SECONDS() {
        // Counts whole seconds since the Unix epoch in UTC. The int cast drops the fraction.
        System.DateTime epoch_start = new System.DateTime( 1970, 1, 1, 0, 0,0, System.DateTimeKind.Utc);
        double cur_time = (System.DateTime.UtcNow - epoch_start).TotalSeconds;
        return (int)cur_time;
    }

    /// <summary>
    /// DateTime.Today is read separately for month, day and year. Month 1–12 indexes the table at
    /// 0–11.
    /// </summary>
    public string DATE_AS_STRING() {
        string[] months = new string[] { "January", "Febuary", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };
        return months[ System.DateTime.Today.Month - 1] + " " + System.DateTime.Today.Day + " " + System.DateTime.Today.Year;
    }

    public string BUILD_TARGET() {
        return "Android";
    }

    /// <summary>
    /// Returns fixed text and does not query the running platform.
    /// </summary>
    public string PLATFORM() {
        return "Android";
        
    }
}
