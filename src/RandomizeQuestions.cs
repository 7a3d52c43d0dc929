/*
 * Pressing A builds a new texture from a material's main texture and shows it on a second
 * material. It either paints four rectangles solid red, blue, green and yellow, or shuffles which
 * rectangle's pixels appear in which of the four slots. The shuffle gives each of the four blocks
 * a distinct random value and ranks them. Slot A receives the block with the highest value, slot B
 * the next, slot C the third and slot D the lowest. All the work happens in one call from Update,
 * and nothing carries over between presses except the last texture left in the public fields.
 */
using UnityEngine;

/// <summary>
/// Material_To_Randomize, Randomized_Material and the four rectangles must all be set before A is
/// first pressed, because Randomize uses them directly.
/// </summary>
public class RandomizeQuestions : MonoBehaviour {

	/// <summary>
	/// Source whose mainTexture is read on every press; it must be a readable Texture2D for
	/// GetPixels to work.
	/// </summary>
	public Material Material_To_Randomize;
	/// <summary>
	/// Receives the result; its mainTexture is replaced with a newly created texture on each press.
	/// </summary>
	public Material Randomized_Material;
	/// <summary>
	/// Overwritten from Material_To_Randomize on each press, so any value set here in the Inspector
	/// is not kept.
	/// </summary>
	public Texture2D Texture_To_Randomize;
	/// <summary>
	/// The last output; a new texture object replaces it on each press, and the old one is destroyed.
	/// </summary>
	public Texture2D randomized_texture;

	/// <summary>
	/// True paints the four rectangles in fixed test colours; false shuffles their contents.
	/// </summary>
	public bool COLOR;

	/// <summary>
	/// Rectangles are in pixel coordinates of the source texture, with x and y as the lower-left
	/// corner as GetPixels uses them, and fractions are cut off by the int casts. Shuffling writes
	/// one block into another slot's rectangle, so all four need the same width and height and must
	/// lie inside the texture.
	/// </summary>
	public Rect Question_A_Pos;
	public Rect Question_B_Pos;
	public Rect Question_C_Pos;
	public Rect Question_D_Pos;

	/// <summary>
	/// Polls the keyboard every frame; GetKeyDown is true only on the frame the A key goes down, so
	/// holding the key runs Randomize once.
	/// </summary>
	void Update(){

		if (Input.GetKeyDown(KeyCode.A)){

			Randomize();
		}
	}

	/// <summary>
	/// Works in three steps: copy the whole source, overwrite the four rectangles with colours or
	/// shuffled blocks, then upload the result and assign it to the output material.
	/// </summary>
	void Randomize(){

		// The last press's texture is replaced below, so it is released here.
		Destroy(randomized_texture);
		// The as cast yields null when the main texture is not a Texture2D, and the next line then
		// throws.
		Texture_To_Randomize = Material_To_Randomize.mainTexture as Texture2D;
		// Same size as the source, so the full-image copy below fits exactly.
		randomized_texture = new Texture2D(Texture_To_Randomize.width, Texture_To_Randomize.height);

		// Copies the whole picture first so everything outside the four rectangles stays as in the
		// source.
		randomized_texture.SetPixels(Texture_To_Randomize.GetPixels());

		// Each block is width*height colours in row order from the lower-left corner; a 100x40
		// rectangle gives 4000 entries. All four blocks are read from the unchanged source before
		// anything is written, so a slot being overwritten never alters a block still to be
		// placed.
		Color[] A_Pixel_Array = Texture_To_Randomize.GetPixels((int)Question_A_Pos.x, (int)Question_A_Pos.y, (int)Question_A_Pos.width, (int)Question_A_Pos.height);
		Color[] B_Pixel_Array = Texture_To_Randomize.GetPixels((int)Question_B_Pos.x, (int)Question_B_Pos.y, (int)Question_B_Pos.width, (int)Question_B_Pos.height);
		Color[] C_Pixel_Array = Texture_To_Randomize.GetPixels((int)Question_C_Pos.x, (int)Question_C_Pos.y, (int)Question_C_Pos.width, (int)Question_C_Pos.height);
		Color[] D_Pixel_Array = Texture_To_Randomize.GetPixels((int)Question_D_Pos.x, (int)Question_D_Pos.y, (int)Question_D_Pos.width, (int)Question_D_Pos.height);

		// Test-colour mode uses the copied blocks only for their lengths, so each colour array
		// holds one entry per pixel of its rectangle.
		if (COLOR) {

			Color[] A_RED = new Color[A_Pixel_Array.Length];

			for (int i = 0; i < A_RED.Length; i++) {

				A_RED[i] = Color.red;
			}

			Color[] B_BLUE = new Color[B_Pixel_Array.Length];

			for (int i = 0; i < B_BLUE.Length; i++) {

				B_BLUE[i] = Color.blue;
			}

			Color[] C_GREEN = new Color[C_Pixel_Array.Length];

			for (int i = 0; i < C_GREEN.Length; i++) {

				C_GREEN[i] = Color.green;
			}

			Color[] D_Yellow = new Color[D_Pixel_Array.Length];

			for (int i = 0; i < D_Yellow.Length; i++) {

				D_Yellow[i] = Color.yellow;
			}

			// Each colour array was sized from this same rectangle, so it supplies exactly one
			// colour per pixel written.
			randomized_texture.SetPixels((int)Question_A_Pos.x, (int)Question_A_Pos.y, (int)Question_A_Pos.width, (int)Question_A_Pos.height, A_RED);
			randomized_texture.SetPixels((int)Question_B_Pos.x, (int)Question_B_Pos.y, (int)Question_B_Pos.width, (int)Question_B_Pos.height, B_BLUE);
			randomized_texture.SetPixels((int)Question_C_Pos.x, (int)Question_C_Pos.y, (int)Question_C_Pos.width, (int)Question_C_Pos.height, C_GREEN);
			randomized_texture.SetPixels((int)Question_D_Pos.x, (int)Question_D_Pos.y, (int)Question_D_Pos.width, (int)Question_D_Pos.height, D_Yellow);

		} else {


			// A Random values
			float A_Random_Value = Random.value;

			// B Random values
			float B_Random_Value = Random.value;
			// Redraws until B differs from A, and the loops for C and D do the same against every
			// earlier value. This makes all four values distinct, so every > comparison in the
			// ranking below gives a strict order with no ties to resolve.
			while (B_Random_Value == A_Random_Value) {

				Debug.Log("UGH LOOP B");
				B_Random_Value = Random.value;
			}

			// C Random values
			float C_Random_Value = Random.value;
			while (C_Random_Value == A_Random_Value || C_Random_Value == B_Random_Value) {

				Debug.Log("UGH LOOP C");
				C_Random_Value = Random.value;
			}

			// D Random values
			float D_Random_Value = Random.value;
			while (D_Random_Value == A_Random_Value || D_Random_Value == B_Random_Value || D_Random_Value == C_Random_Value) {

				Debug.Log("UGH LOOP D");
				D_Random_Value = Random.value;
			}

			//ASSIGN A
			int A_Assign = -1;
			// Slot A takes the block with the largest of the four values; the nested tests find
			// the maximum by pairwise comparison, and A_Assign records it as 1 for A through 4 for
			// D. Example: A=0.7, B=0.2, C=0.9, D=0.4 gives A>B, not A>C, then C>D, so A_Assign is
			// 3 and slot A shows block C.
			if (A_Random_Value > B_Random_Value) {

				if (A_Random_Value > C_Random_Value) {

					if (A_Random_Value > D_Random_Value) {

						// A = 1
						A_Assign = 1;
						randomized_texture.SetPixels((int)Question_A_Pos.x, (int)Question_A_Pos.y, (int)Question_A_Pos.width, (int)Question_A_Pos.height, A_Pixel_Array);

					} else {

						// D = 1
						A_Assign = 4;
						// A beats B and C but not D, so D is the maximum.
						randomized_texture.SetPixels((int)Question_A_Pos.x, (int)Question_A_Pos.y, (int)Question_A_Pos.width, (int)Question_A_Pos.height, D_Pixel_Array);
					}

				} else if (C_Random_Value > D_Random_Value) {

					// C = 1
					A_Assign = 3;
					// C beats A, which beats B, and C also beats D, so C is the maximum.
					randomized_texture.SetPixels((int)Question_A_Pos.x, (int)Question_A_Pos.y, (int)Question_A_Pos.width, (int)Question_A_Pos.height, C_Pixel_Array);

				} else {

					// D = 1
					A_Assign = 4;
					randomized_texture.SetPixels((int)Question_A_Pos.x, (int)Question_A_Pos.y, (int)Question_A_Pos.width, (int)Question_A_Pos.height, D_Pixel_Array);

				}

			} else if (B_Random_Value > C_Random_Value) {

				// A is not above B, and B beats C, so B is the maximum if it also beats D;
				// otherwise D is.
				if (B_Random_Value > D_Random_Value) {

					// B = 1
					A_Assign = 2;
					randomized_texture.SetPixels((int)Question_A_Pos.x, (int)Question_A_Pos.y, (int)Question_A_Pos.width, (int)Question_A_Pos.height, B_Pixel_Array);

				} else {

					// D = 1
					A_Assign = 4;
					randomized_texture.SetPixels((int)Question_A_Pos.x, (int)Question_A_Pos.y, (int)Question_A_Pos.width, (int)Question_A_Pos.height, D_Pixel_Array);
				}

			} else if (C_Random_Value > D_Random_Value) {

				// C = 1
				A_Assign = 3;
				randomized_texture.SetPixels((int)Question_A_Pos.x, (int)Question_A_Pos.y, (int)Question_A_Pos.width, (int)Question_A_Pos.height, C_Pixel_Array);

			} else {

				// D = 1
				A_Assign = 4;
				randomized_texture.SetPixels((int)Question_A_Pos.x, (int)Question_A_Pos.y, (int)Question_A_Pos.width, (int)Question_A_Pos.height, D_Pixel_Array);

			}

			// ASSIGN B

			int B_Assign = -1;
			// Slot B takes the largest value among the three blocks not chosen for slot A, and
			// each A_Assign branch compares only those three. Continuing the example, A_Assign 3
			// leaves A, B and D; A beats both, so B_Assign is 1 and slot B shows block A.
			if (A_Assign == 1) {

				if (B_Random_Value > C_Random_Value) {

					if (B_Random_Value > D_Random_Value) {

						// B = 2;
						B_Assign = 2;
						randomized_texture.SetPixels((int)Question_B_Pos.x, (int)Question_B_Pos.y, (int)Question_B_Pos.width, (int)Question_B_Pos.height, B_Pixel_Array);

					} else {

						// D = 2
						B_Assign = 4;
						randomized_texture.SetPixels((int)Question_B_Pos.x, (int)Question_B_Pos.y, (int)Question_B_Pos.width, (int)Question_B_Pos.height, D_Pixel_Array);
					}

				} else if (C_Random_Value > D_Random_Value) {

					// C = 2
					B_Assign = 3;
					randomized_texture.SetPixels((int)Question_B_Pos.x, (int)Question_B_Pos.y, (int)Question_B_Pos.width, (int)Question_B_Pos.height, C_Pixel_Array);

				} else {

					// D = 2
					B_Assign = 4;
					randomized_texture.SetPixels((int)Question_B_Pos.x, (int)Question_B_Pos.y, (int)Question_B_Pos.width, (int)Question_B_Pos.height, D_Pixel_Array);

				}

			} else if (A_Assign == 2) {

				if (A_Random_Value > C_Random_Value) {

					if (A_Random_Value > D_Random_Value) {

						// A = 2
						B_Assign = 1;
						randomized_texture.SetPixels((int)Question_B_Pos.x, (int)Question_B_Pos.y, (int)Question_B_Pos.width, (int)Question_B_Pos.height, A_Pixel_Array);

					} else {

						// D = 2
						B_Assign = 4;
						randomized_texture.SetPixels((int)Question_B_Pos.x, (int)Question_B_Pos.y, (int)Question_B_Pos.width, (int)Question_B_Pos.height, D_Pixel_Array);
					}

				} else if (C_Random_Value > D_Random_Value) {

					// C = 2
					B_Assign = 3;
					randomized_texture.SetPixels((int)Question_B_Pos.x, (int)Question_B_Pos.y, (int)Question_B_Pos.width, (int)Question_B_Pos.height, C_Pixel_Array);

				} else {

					// D = 2
					B_Assign = 4;
					randomized_texture.SetPixels((int)Question_B_Pos.x, (int)Question_B_Pos.y, (int)Question_B_Pos.width, (int)Question_B_Pos.height, D_Pixel_Array);

				}

			} else if (A_Assign == 3) {

				if (A_Random_Value > B_Random_Value) {

					if (A_Random_Value > D_Random_Value) {

						// A = 3
						B_Assign = 1;
						randomized_texture.SetPixels((int)Question_B_Pos.x, (int)Question_B_Pos.y, (int)Question_B_Pos.width, (int)Question_B_Pos.height, A_Pixel_Array);

					} else {

						// D = 3
						B_Assign = 4;
						randomized_texture.SetPixels((int)Question_B_Pos.x, (int)Question_B_Pos.y, (int)Question_B_Pos.width, (int)Question_B_Pos.height, D_Pixel_Array);
					}

				} else if (B_Random_Value > D_Random_Value) {

					// B = 3
					B_Assign = 2;
					randomized_texture.SetPixels((int)Question_B_Pos.x, (int)Question_B_Pos.y, (int)Question_B_Pos.width, (int)Question_B_Pos.height, B_Pixel_Array);

				} else {

					// D = 3
					B_Assign = 4;
					randomized_texture.SetPixels((int)Question_B_Pos.x, (int)Question_B_Pos.y, (int)Question_B_Pos.width, (int)Question_B_Pos.height, D_Pixel_Array);

				}


			} else if (A_Assign == 4) {

				if (A_Random_Value > B_Random_Value) {

					if (A_Random_Value > C_Random_Value) {

						// A = 4
						B_Assign = 1;
						randomized_texture.SetPixels((int)Question_B_Pos.x, (int)Question_B_Pos.y, (int)Question_B_Pos.width, (int)Question_B_Pos.height, A_Pixel_Array);

					} else {

						// C = 4
						B_Assign = 3;
						randomized_texture.SetPixels((int)Question_B_Pos.x, (int)Question_B_Pos.y, (int)Question_B_Pos.width, (int)Question_B_Pos.height, C_Pixel_Array);
					}

				} else if (B_Random_Value > C_Random_Value) {

					// B = 4
					B_Assign = 2;
					randomized_texture.SetPixels((int)Question_B_Pos.x, (int)Question_B_Pos.y, (int)Question_B_Pos.width, (int)Question_B_Pos.height, B_Pixel_Array);

				} else {

					// C = 4
					B_Assign = 3;
					randomized_texture.SetPixels((int)Question_B_Pos.x, (int)Question_B_Pos.y, (int)Question_B_Pos.width, (int)Question_B_Pos.height, C_Pixel_Array);

				}

			}


			// ASSIGN C & D

			if (A_Assign == 1) {

				//A = 1
				if (B_Assign == 2) {

					//B = 2
					if (C_Random_Value > D_Random_Value) {

						// C = 3
						randomized_texture.SetPixels((int)Question_C_Pos.x, (int)Question_C_Pos.y, (int)Question_C_Pos.width, (int)Question_C_Pos.height, C_Pixel_Array);

						// D = 4
						randomized_texture.SetPixels((int)Question_D_Pos.x, (int)Question_D_Pos.y, (int)Question_D_Pos.width, (int)Question_D_Pos.height, D_Pixel_Array);

					} else {

						// C = 4
						randomized_texture.SetPixels((int)Question_C_Pos.x, (int)Question_C_Pos.y, (int)Question_C_Pos.width, (int)Question_C_Pos.height, D_Pixel_Array);

						// D = 3
						randomized_texture.SetPixels((int)Question_D_Pos.x, (int)Question_D_Pos.y, (int)Question_D_Pos.width, (int)Question_D_Pos.height, C_Pixel_Array);
					}

				} else if (B_Assign == 3) {

					//B = 3
					if (B_Random_Value > D_Random_Value) {

						// C = 2
						randomized_texture.SetPixels((int)Question_C_Pos.x, (int)Question_C_Pos.y, (int)Question_C_Pos.width, (int)Question_C_Pos.height, B_Pixel_Array);

						// D = 4
						randomized_texture.SetPixels((int)Question_D_Pos.x, (int)Question_D_Pos.y, (int)Question_D_Pos.width, (int)Question_D_Pos.height, D_Pixel_Array);

					} else {

						// C = 4
						randomized_texture.SetPixels((int)Question_C_Pos.x, (int)Question_C_Pos.y, (int)Question_C_Pos.width, (int)Question_C_Pos.height, D_Pixel_Array);

						// D = 2
						randomized_texture.SetPixels((int)Question_D_Pos.x, (int)Question_D_Pos.y, (int)Question_D_Pos.width, (int)Question_D_Pos.height, B_Pixel_Array);
					}

				} else if (B_Assign == 4) {

					//B = 4
					if (B_Random_Value > C_Random_Value) {

						// C = 2
						randomized_texture.SetPixels((int)Question_C_Pos.x, (int)Question_C_Pos.y, (int)Question_C_Pos.width, (int)Question_C_Pos.height, B_Pixel_Array);

						// D = 3
						randomized_texture.SetPixels((int)Question_D_Pos.x, (int)Question_D_Pos.y, (int)Question_D_Pos.width, (int)Question_D_Pos.height, C_Pixel_Array);

					} else {

						// C = 3
						randomized_texture.SetPixels((int)Question_C_Pos.x, (int)Question_C_Pos.y, (int)Question_C_Pos.width, (int)Question_C_Pos.height, C_Pixel_Array);

						// D = 2
						randomized_texture.SetPixels((int)Question_D_Pos.x, (int)Question_D_Pos.y, (int)Question_D_Pos.width, (int)Question_D_Pos.height, B_Pixel_Array);
					}
				}

			} else if (A_Assign == 2) {

				//A = 2
				if (B_Assign == 1) {

					//B = 1
					if (C_Random_Value > D_Random_Value) {

						// C = 3
						randomized_texture.SetPixels((int)Question_C_Pos.x, (int)Question_C_Pos.y, (int)Question_C_Pos.width, (int)Question_C_Pos.height, C_Pixel_Array);

						// D = 4
						randomized_texture.SetPixels((int)Question_D_Pos.x, (int)Question_D_Pos.y, (int)Question_D_Pos.width, (int)Question_D_Pos.height, D_Pixel_Array);

					} else {

						// C = 4
						randomized_texture.SetPixels((int)Question_C_Pos.x, (int)Question_C_Pos.y, (int)Question_C_Pos.width, (int)Question_C_Pos.height, D_Pixel_Array);

						// D = 3
						randomized_texture.SetPixels((int)Question_D_Pos.x, (int)Question_D_Pos.y, (int)Question_D_Pos.width, (int)Question_D_Pos.height, C_Pixel_Array);
					}

				} else if (B_Assign == 3) {

					//B = 3
					if (A_Random_Value > D_Random_Value) {

						// C = 1
						randomized_texture.SetPixels((int)Question_C_Pos.x, (int)Question_C_Pos.y, (int)Question_C_Pos.width, (int)Question_C_Pos.height, A_Pixel_Array);

						// D = 4
						randomized_texture.SetPixels((int)Question_D_Pos.x, (int)Question_D_Pos.y, (int)Question_D_Pos.width, (int)Question_D_Pos.height, D_Pixel_Array);

					} else {

						// C = 4
						randomized_texture.SetPixels((int)Question_C_Pos.x, (int)Question_C_Pos.y, (int)Question_C_Pos.width, (int)Question_C_Pos.height, D_Pixel_Array);

						// D = 1
						randomized_texture.SetPixels((int)Question_D_Pos.x, (int)Question_D_Pos.y, (int)Question_D_Pos.width, (int)Question_D_Pos.height, A_Pixel_Array);
					}

				} else if (B_Assign == 4) {

					//B = 4
					if (A_Random_Value > C_Random_Value) {

						// C = 1
						randomized_texture.SetPixels((int)Question_C_Pos.x, (int)Question_C_Pos.y, (int)Question_C_Pos.width, (int)Question_C_Pos.height, A_Pixel_Array);

						// D = 3
						randomized_texture.SetPixels((int)Question_D_Pos.x, (int)Question_D_Pos.y, (int)Question_D_Pos.width, (int)Question_D_Pos.height, C_Pixel_Array);

					} else {

						// C = 3
						randomized_texture.SetPixels((int)Question_C_Pos.x, (int)Question_C_Pos.y, (int)Question_C_Pos.width, (int)Question_C_Pos.height, C_Pixel_Array);

						// D = 1
						randomized_texture.SetPixels((int)Question_D_Pos.x, (int)Question_D_Pos.y, (int)Question_D_Pos.width, (int)Question_D_Pos.height, A_Pixel_Array);
					}
				}

			} else if (A_Assign == 3) {

				//A = 3
				if (B_Assign == 1) {

					//B = 1
					if (B_Random_Value > D_Random_Value) {

						// C = 2
						randomized_texture.SetPixels((int)Question_C_Pos.x, (int)Question_C_Pos.y, (int)Question_C_Pos.width, (int)Question_C_Pos.height, B_Pixel_Array);

						// D = 4
						randomized_texture.SetPixels((int)Question_D_Pos.x, (int)Question_D_Pos.y, (int)Question_D_Pos.width, (int)Question_D_Pos.height, D_Pixel_Array);

					} else {

						// C = 4
						randomized_texture.SetPixels((int)Question_C_Pos.x, (int)Question_C_Pos.y, (int)Question_C_Pos.width, (int)Question_C_Pos.height, D_Pixel_Array);

						// D = 2
						randomized_texture.SetPixels((int)Question_D_Pos.x, (int)Question_D_Pos.y, (int)Question_D_Pos.width, (int)Question_D_Pos.height, B_Pixel_Array);
					}

				} else if (B_Assign == 2) {

					//B = 2
					if (A_Random_Value > D_Random_Value) {

						// C = 1
						randomized_texture.SetPixels((int)Question_C_Pos.x, (int)Question_C_Pos.y, (int)Question_C_Pos.width, (int)Question_C_Pos.height, A_Pixel_Array);

						// D = 4
						randomized_texture.SetPixels((int)Question_D_Pos.x, (int)Question_D_Pos.y, (int)Question_D_Pos.width, (int)Question_D_Pos.height, D_Pixel_Array);

					} else {

						// C = 4
						randomized_texture.SetPixels((int)Question_C_Pos.x, (int)Question_C_Pos.y, (int)Question_C_Pos.width, (int)Question_C_Pos.height, D_Pixel_Array);

						// D = 1
						randomized_texture.SetPixels((int)Question_D_Pos.x, (int)Question_D_Pos.y, (int)Question_D_Pos.width, (int)Question_D_Pos.height, A_Pixel_Array);
					}

				} else if (B_Assign == 4) {

					//B = 4
					if (A_Random_Value > B_Random_Value) {

						// C = 1
						randomized_texture.SetPixels((int)Question_C_Pos.x, (int)Question_C_Pos.y, (int)Question_C_Pos.width, (int)Question_C_Pos.height, A_Pixel_Array);

						// D = 2
						randomized_texture.SetPixels((int)Question_D_Pos.x, (int)Question_D_Pos.y, (int)Question_D_Pos.width, (int)Question_D_Pos.height, B_Pixel_Array);

					} else {

						// C = 2
						randomized_texture.SetPixels((int)Question_C_Pos.x, (int)Question_C_Pos.y, (int)Question_C_Pos.width, (int)Question_C_Pos.height, B_Pixel_Array);

						// D = 1
						randomized_texture.SetPixels((int)Question_D_Pos.x, (int)Question_D_Pos.y, (int)Question_D_Pos.width, (int)Question_D_Pos.height, A_Pixel_Array);
					}
				}

			} else if (A_Assign == 4) {

				//A = 4
				if (B_Assign == 1) {

					//B = 1
					if (B_Random_Value > C_Random_Value) {

						// C = 2
						randomized_texture.SetPixels((int)Question_C_Pos.x, (int)Question_C_Pos.y, (int)Question_C_Pos.width, (int)Question_C_Pos.height, B_Pixel_Array);

						// D = 3
						randomized_texture.SetPixels((int)Question_D_Pos.x, (int)Question_D_Pos.y, (int)Question_D_Pos.width, (int)Question_D_Pos.height, C_Pixel_Array);

					} else {

						// C = 3
						randomized_texture.SetPixels((int)Question_C_Pos.x, (int)Question_C_Pos.y, (int)Question_C_Pos.width, (int)Question_C_Pos.height, C_Pixel_Array);

						// D = 2
						randomized_texture.SetPixels((int)Question_D_Pos.x, (int)Question_D_Pos.y, (int)Question_D_Pos.width, (int)Question_D_Pos.height, B_Pixel_Array);
					}

				} else if (B_Assign == 2) {

					//B = 2
					if (A_Random_Value > C_Random_Value) {

						// C = 1
						randomized_texture.SetPixels((int)Question_C_Pos.x, (int)Question_C_Pos.y, (int)Question_C_Pos.width, (int)Question_C_Pos.height, A_Pixel_Array);

						// D = 3
						randomized_texture.SetPixels((int)Question_D_Pos.x, (int)Question_D_Pos.y, (int)Question_D_Pos.width, (int)Question_D_Pos.height, C_Pixel_Array);

					} else {

						// C = 3
						randomized_texture.SetPixels((int)Question_C_Pos.x, (int)Question_C_Pos.y, (int)Question_C_Pos.width, (int)Question_C_Pos.height, C_Pixel_Array);

						// D = 1
						randomized_texture.SetPixels((int)Question_D_Pos.x, (int)Question_D_Pos.y, (int)Question_D_Pos.width, (int)Question_D_Pos.height, A_Pixel_Array);
					}

				} else if (B_Assign == 3) {

					//B = 3
					if (A_Random_Value > B_Random_Value) {

						// C = 1
						randomized_texture.SetPixels((int)Question_C_Pos.x, (int)Question_C_Pos.y, (int)Question_C_Pos.width, (int)Question_C_Pos.height, A_Pixel_Array);

						// D = 2
						randomized_texture.SetPixels((int)Question_D_Pos.x, (int)Question_D_Pos.y, (int)Question_D_Pos.width, (int)Question_D_Pos.height, B_Pixel_Array);

					} else {

						// C = 2
						randomized_texture.SetPixels((int)Question_C_Pos.x, (int)Question_C_Pos.y, (int)Question_C_Pos.width, (int)Question_C_Pos.height, B_Pixel_Array);

						// D = 1
						randomized_texture.SetPixels((int)Question_D_Pos.x, (int)Question_D_Pos.y, (int)Question_D_Pos.width, (int)Question_D_Pos.height, A_Pixel_Array);
					}
				}

			}
		}

		// By this point slots C and D hold the two remaining blocks, with the larger value in C.
		// In the example D=0.4 beats B=0.2, so slot C shows block D and slot D shows block B.
		// Apply then uploads all SetPixels changes so the GPU copy matches.
		randomized_texture.Apply();

		// Only Randomized_Material changes, and Material_To_Randomize keeps its original texture,
		// so the next press shuffles the original picture again rather than the last result.
		Randomized_Material.mainTexture = randomized_texture;
	}
}
