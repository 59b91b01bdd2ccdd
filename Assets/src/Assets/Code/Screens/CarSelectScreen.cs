/*
 * Shows the world's cars in pages of pageSize buttons. init clones a hidden template button once
 * per slot, wires each clone to its slot index and wires the arrows to page changes. refresh
 * clamps the page, toggles the arrows, and fills or hides the slots. A click turns the slot index
 * plus the page start back into an index in the car array.
 */
using Assets.Code.Utils;
using UnityEngine;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Extensions;

namespace Assets.Code.Screens
{
    public class CarSelectScreen : CarSelectScreenBase
    {
        [SerializeField]
        private int pageSize = 4;

        [SerializeField]
        private GameObject grid;

        [SerializeField]
        private CarButton button;

        [SerializeField]
        private UIClickForwarder nextButton;

        [SerializeField]
        private UIClickForwarder prevButton;

        private int page;

        private CarSprites[] cars;

        private readonly List<CarButton> buttons = new List<CarButton>();

        private int itemCount { get { return cars.Length; } }

        private int startIndex { get { return page * pageSize; } }

        /// <summary>
        /// Ceiling of itemCount over pageSize: 9 cars with pageSize 4 gives 8/4+1 = 3 pages. With
        /// no cars, integer division truncates -1/4 to 0, so there is still one page.
        /// </summary>
        private int pageCount { get { return ((itemCount - 1) / pageSize) + 1; } }

        protected override void init()
        {
            // First button acts as template
            button.gameObject.SetActive(false);

            // Allocate page with buttons
            for (var i = 0; i < pageSize; i++)
            {
                var newButton = Instantiate(button);
                newButton.transform.SetParent(grid.transform, false);
                newButton.gameObject.SetActive(true);

                // Copied into a local so each click closure keeps its own slot number rather than
                // sharing the loop variable.
                var number = i;
                newButton.gameObject.uiClick().subscribe(_ => buttonClicked(number));

                buttons.Add(newButton);
            }

            // Setup buttons
            prevButton.onClick.subscribe(_ => { Main.buttonEvent("Car prev button"); page--; refresh(); });
            nextButton.onClick.subscribe(_ => { Main.buttonEvent("Car next button"); page++; refresh(); });

            // Refresh cars and gui

            cars = world.binding.cars;
            // Must come after cars is set, since refresh reads its length.
            refresh();
        }

        private void buttonClicked(int number)
        {
            _carClick.push(cars[startIndex + number]);
        }

        private void refresh()
        {
            // Gui and sanity stuff

            page = Mathf.Clamp(page, 0, pageCount - 1);

            prevButton.gameObject.SetActive(page > 0);
            nextButton.gameObject.SetActive(page < pageCount - 1);

            for (var i = 0; i < buttons.Count; i++)
            {
                // With 9 cars and pageSize 4, page 2 maps the slots to indexes 8 to 11, and only
                // slot 0 stays visible.
                var index = startIndex + i;
                var active = index < itemCount;

                buttons[i].gameObject.SetActive(active);

                if (active)
                {
                    buttons[i].setCar(cars[index]);
                }
            }
        }
    }
}
