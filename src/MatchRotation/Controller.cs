/*
 * Runs a picture puzzle: a picture is cut into a cols × rows grid of pieces, some pieces are
 * turned by quarter turns, and each tap turns a piece a further 90 degrees until every piece is
 * upright. Start2 records the hidden model's material, position and scale. buildPieces then pads
 * the next picture to the model's aspect ratio, clones the model once per cell with its own slice
 * of the texture, and hands off to rotatePieces to scramble them. Division taps reach
 * rotateSingle, which updates the shared answers array and wrong count and starts the turn
 * animation. The animation started by the solving tap scores the puzzle and then builds the next
 * picture or ends the game.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using UnityEngine.UI;
using EvraTro;

namespace MatchRotation {

    public class Controller : Level {

        [Header("Background fill color")]
        public Color fillColor = Color.yellow;

        public SpriteRenderer backgroundSprite;

        [Space]
        public ProgressBar bar;
        public int pointsPuzzle = 30;

        public float rotationTime = 0.1f;

        public Hand hand;

        [Space]
        public GameObject model;
        /// <summary>
        /// Width over height of the model's scale, used as the target aspect ratio for every
        /// picture.
        /// </summary>
        float modelRelation;

        public Sprite[] textures;
        public int levels = 10;
        public int cols;
        public int rows;

        [Space]
        public AudioClip pieceSound;

        Vector3 modelPos;
        Vector3 modelScale;
        Material mat;
        GameObject[] divisions;
        /// <summary>
        /// Quarter turns each piece is away from upright, 0 to 3, indexed like divisions.
        /// </summary>
        int[] answers;

        /// <summary>
        /// Shuffled order of the textures, and the position in it of the next picture to show.
        /// </summary>
        int[] indexs;
        int index;
        /// <summary>
        /// How many entries of answers are non-zero; the puzzle is solved when this reaches zero.
        /// </summary>
        int wrong;

        public float levelCompletedTime;

        protected override void Start2()
        {
            
            // Reading material gives this renderer its own material instance; every piece's
            // material is later cloned from it, so it carries the current picture.
            mat = model.GetComponent<Renderer>().material;
            modelPos = model.transform.position;
            modelScale = model.transform.localScale;
            modelRelation = modelScale.x / modelScale.y;
            // The model is only a template: pieces are clones of it, each activated as it is
            // built.
            model.SetActive(false);

            backgroundSprite.color = fillColor;

            index = 0;

            indexs = Utils.ShuffledIndexArray(textures.Length);
            divisions = new GameObject[0];

            hand.ClickStatic();

            buildPieces();
        }

        /// <summary>
        /// Resets the bar and the level count and reshuffles the pictures before building a fresh
        /// puzzle.
        /// </summary>
        protected override void Restart2()
        {
            bar.SetAmount(0);
            index = 0;
            currentLevel = 0;

            indexs = Utils.ShuffledIndexArray(textures.Length);
            buildPieces();
        }

        void buildPieces()
        {
            // Once every picture has been shown, the order is reshuffled, so a picture repeats
            // only after all have appeared.
            if (index == textures.Length)
            {
                index = 0;
                indexs = Utils.ShuffledIndexArray(textures.Length);
            }
            // Each piece has its own material instance, so the material is destroyed along with
            // the piece.
            for (int i = 0; i < divisions.Length; i++)
            {
                Destroy(divisions[i].GetComponent<Renderer>().material);
                Destroy(divisions[i]);
            }
            // From the second build on, the shown texture is one built here, not the model's own.
            if (divisions.Length > 0)
                Destroy(mat.mainTexture);

            Sprite nextText = textures[indexs[index]];
            
            Texture2D actualTex = Utils.GetSubtexture(nextText);
            int width = actualTex.width;
            int height = actualTex.height;
            float texRelation = (float)width / (float)height;

            print("nextText sizes: " + width + ", " + height + ", " + texRelation);
            // A picture whose width/height ratio differs from the model's by more than 0.05 is
            // padded with fillColor, so it is not stretched across the pieces.
            if(Mathf.Abs(modelRelation - texRelation) > 0.05f)
            {
                //Obtener colores de la textura actual
                Color[] colors = actualTex.GetPixels();
                
                //Si el modelo es más alto que el actual hay que añadir laterales blancos
                if (texRelation < modelRelation)
                {
                    // Example: modelRelation 1.5 and a 100×100 texture give 150 - 100 = 50 extra
                    // pixels, so 25 fill columns go on each side.
                    // An odd count loses one pixel, so the two equal strips fill the texture.
                    int additionalPixels = ((int)(modelRelation * height) - width) / 2 * 2;
                    Texture2D replacement = new Texture2D(width + additionalPixels, height);

                    int stripPixels = additionalPixels / 2;
                    Color[] filled = Utils.ColoredArray(fillColor, stripPixels * height);

                    // SetPixels takes x, y, width and height: first the left strip, then the
                    // picture, then the right strip.
                    replacement.SetPixels(0, 0, stripPixels, height, filled);
                    replacement.SetPixels(stripPixels, 0, actualTex.width, actualTex.height, colors);
                    replacement.SetPixels(actualTex.width + stripPixels, 0, stripPixels, height, filled);

                    replacement.Apply();
                    Destroy(actualTex);
                    actualTex = replacement;
                }
                //Si el modelo es más ancho que el actual hay que añadir arriba y abajo blanco
                else
                {
                    // Example: modelRelation 1 and a 200×100 texture give 200 - 100 = 100 extra
                    // pixels, so 50 fill rows go above and below.
                    // An odd count loses one pixel, as above.
                    int additionalPixels = ((int)(width / modelRelation) - height) / 2 * 2;
                    Texture2D replacement = new Texture2D(width, height + additionalPixels);

                    int stripPixels = additionalPixels / 2;
                    Color[] filled = Utils.ColoredArray(fillColor, stripPixels * width);

                    replacement.SetPixels(0, 0, width, stripPixels, filled);
                    replacement.SetPixels(0, stripPixels, actualTex.width, actualTex.height, colors);
                    replacement.SetPixels(0, actualTex.height + stripPixels, width, stripPixels, filled);

                    replacement.Apply();
                    Destroy(actualTex);
                    actualTex = replacement;
                }
            }

            // The padded or plain picture becomes the template material's texture, and each piece
            // clone below copies it.
            mat.mainTexture = actualTex;
            index++;

            // Each piece is one cell of the model's area, so together the grid covers exactly the
            // model.
            Vector3 divisionsScale = new Vector3(modelScale.x / cols, modelScale.y / rows, 0);
            divisions = new GameObject[cols * rows];

            float offsetX = modelScale.x / cols;
            float offsetY = modelScale.y / rows;

            // Centre of the top-left cell relative to the model's centre. Example: cols 3 gives (1
            // - 3) × offsetX / 2 = -offsetX, so the columns sit at -offsetX, 0 and +offsetX.
            Vector3 referencePos = new Vector3((1 - cols) * offsetX / 2f, (rows - 1) * offsetY / 2f) ;

            Vector2 subTextScale = new Vector2(1f / cols, 1f / rows);

            int pos = 0;
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    divisions[pos] = Instantiate(model);
                    divisions[pos].SetActive(true);
                    divisions[pos].transform.localScale = divisionsScale;
                    // Columns go right as j grows and rows go down as i grows.
                    divisions[pos].transform.position = (new Vector3(j * offsetX, -i * offsetY, 0) + referencePos) + modelPos;

                    divisions[pos].GetComponent<Renderer>().material = Instantiate(mat);

                    // Texture rows count up from the bottom, so grid row i maps to texture row
                    // rows - (i + 1). Example: rows 2 and i 0 (the top row) give offset y 0.5, the
                    // upper half.
                    Vector2 subTextOffset = new Vector2(subTextScale.x * j, subTextScale.y * (rows - (i + 1)));

                    divisions[pos].GetComponent<Renderer>().material.mainTextureScale = subTextScale;
                    divisions[pos].GetComponent<Renderer>().material.mainTextureOffset = subTextOffset;

                    // The piece learns its index, so its taps address the same slot in divisions
                    // and answers.
                    divisions[pos].GetComponent<Division>().setRefs(this, pos);
                    pos++;
                }
            }

            rotatePieces();
        }

        /// <summary>
        /// Each pass gives every still-upright piece a random 0 to 3 quarter turns. Passes repeat
        /// until at least three pieces are turned, and pieces already turned keep their value.
        /// </summary>
        void rotatePieces()
        {
            answers = new int[divisions.Length];
            wrong = 0;
            do
            {
                for (int i = 0; i < divisions.Length; i++)
                {
                    if (answers[i] == 0)
                    {
                        answers[i] = UnityEngine.Random.Range(0, 4);
                        if(answers[i] != 0)
                        {
                            wrong++;
                            // The piece is turned answers[i] × 90 degrees about z; each tap adds
                            // 90 more, and four turns bring it back upright.
                            divisions[i].transform.rotation = Quaternion.Euler(0, 0, answers[i] * 90);
                        }
                    }
                }

            } while (wrong < 3);

            PlaceHand();
        }

        public void rotateSingle( int index)
        {
            // Taps are ignored once the puzzle is solved or the game has ended, so a finished
            // puzzle can't be unsolved while its completion is pending.
            if (wrong == 0 || gameFinished)
                return;

            // wrong changes only on crossings: 3 to 0 makes the piece upright and 0 to 1 turns it
            // away, while 1 to 2 and 2 to 3 leave the count unchanged.
            if (answers[index] == 3)
                wrong--;
            else if (answers[index] == 0)
                wrong++;

            answers[index]++;
            answers[index] %= 4;

            ManagerSound.PlayEffect(pieceSound);
            StartCoroutine(rotateSingleAnimation(index));
            PlaceHand();
        }

        /// <summary>
        /// Only on the first puzzle, moves the hand to the screen position of the first piece that
        /// is still turned.
        /// </summary>
        void PlaceHand()
        {
            if (currentLevel > 0)
                return;

            if (wrong == 0)
                return;

            for (int i = 0; i < answers.Length; i++)
            {                
                if (answers[i] != 0)
                {
                    if (hand != null)
                        hand.transform.position = Camera.main.WorldToScreenPoint(divisions[i].transform.position);
                    return;
                }
            }
        }

        IEnumerator rotateSingleAnimation(int index)
        {
            Transform single = divisions[index].transform;
            Quaternion rotStart = single.rotation;
            // The target angle comes from answers, which already holds the piece's new value.
            Quaternion rotEnd = Quaternion.Euler(0, 0, answers[index] * 90);
            // Read at the tap, so only the tap that solves the puzzle finishes it, not an earlier
            // turn still running.
            bool solved = wrong == 0;

            float time = 0;
            while (time < rotationTime)
            {
                yield return null;
                time += Time.deltaTime;
                single.rotation = Quaternion.Lerp(rotStart, rotEnd, time / rotationTime);
            }
            single.rotation = rotEnd;

            if(solved)
            {
                Wallet.instance.ScorePoints(pointsPuzzle, 0);
                AddScore(pointsPuzzle);
                if(currentLevel == 0 && hand != null)
                {
                    // After the first solved puzzle the hand's parent is destroyed; PlaceHand then
                    // returns early, since currentLevel is above zero.
                    Destroy(hand.transform.parent.gameObject);
                }


                // This wait keeps the solved picture on screen before the level count and the next
                // build.
                yield return new WaitForSeconds(levelCompletedTime);
                
                print("currentLevel:"+ currentLevel);
                // currentLevel counts the solved puzzles. With levels = 10 the tenth fills the bar
                // and ends the game.
                currentLevel ++;
                bar.SetAmount((float)currentLevel / (float)levels);
                if (currentLevel >= levels)
                {
                    print("END");
                    End(true);
                }
                else
                {
                    buildPieces();
                }
            }
        }
        

    }

    
}
