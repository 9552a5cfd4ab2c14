/*
 * Acts as one panel button per ship model, showing the model's sprite and how many copies are
 * left. While copies remain, pointer down, drag and up go to the controller's placement methods in
 * that order. The controller calls Substract when a drop is committed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Battleships
{
    public class PanelShip : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        public static Controller controller;

        public Text counter;
        public Image image;

        public Controller.ShipModel shipModel;
        /// <summary>
        /// Local copy of the count. The model's own amount stays unchanged, so the board totals
        /// computed from the models are not affected.
        /// </summary>
        int amount;

        public void Set(Controller.ShipModel s)
        {
            image.sprite = s.sprite;
            counter.text = s.amount.ToString();
            amount = s.amount;
            shipModel = s;
        }

        public void Substract()
        {
            amount--;
            counter.text = amount.ToString();
        }

        public void OnPointerDown(PointerEventData data)
        {
            // At zero copies, down, drag and up are all ignored, so no further ship of this model
            // can be dragged.
            if (amount > 0)
            {
                controller.PlayerPlacementDown(data.position, shipModel, this);
            }
        }

        public void OnDrag(PointerEventData data)
        {
            if (amount > 0)
            {
                controller.PlayerPlacementDrag();
            }
        }

        public void OnPointerUp(PointerEventData data)
        {
            if (amount > 0)
            {
                controller.PlayerPlacementUp();
            }
        }
    }
}
