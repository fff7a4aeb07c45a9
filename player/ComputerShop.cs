using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The computer's shop app, which the ComputerShopList and ComputerCartManager on the computer fill: the shop
    /// screen (the category tabs, the animal filter, the items' entries, each opening the product screen), the product
    /// screen (the amount, typed or stepped, the buy button, the back button its code wires), the cart (its button, its
    /// view listing the cart's rows and the order button) and the order's summary (place the order, close).
    /// </summary>
    public static class ComputerShop
    {
        public static GameObject Add(GameObject computer, GameObject screen)
        {
            ComputerShopList shop = computer.GetComponent<ComputerShopList>();
            GameObject app = Prefabs.Child<Transform>(screen, "Shop App").gameObject;
            GameObject list = Prefabs.Child<Transform>(app, "Shop Screen").gameObject;
            Prefabs.SetField(shop, "_shopScreen", list);
            Prefabs.SetField(shop, "_categoryLocalize", Prefabs.Child<Localize>(list, "Category"));
            Prefabs.SetField(shop, "_panelParent", Prefabs.Child<Transform>(list, "Items"));
            Prefabs.Button(list, "Food Tab", shop.GenerateFoodPanels);
            Prefabs.Button(list, "Medicine Tab", shop.GenerateMedicinePanels);
            Prefabs.Button(list, "Hygiene Tab", shop.GenerateHygienePanels);
            Prefabs.Button(list, "Toys Tab", shop.GenerateToysPanels);
            Prefabs.Button(list, "Decorations Tab", shop.GenerateDecorationsPanels);
            Prefabs.Button(list, "Other Tab", shop.GenerateOtherPanels);
            Prefabs.Button(list, "Expand Tickets Tab", shop.GenerateExpandTicketsPanel);
            Prefabs.SetField(shop, "_queryDropdown", AnimalFilter(list));
            Prefabs.SetField(shop, "_computerProductInfoScreen", Product(app));
            Cart(app, computer.GetComponent<ComputerCartManager>());
            return app;
        }

        /// <summary>
        /// The animal filter: its button opens and shuts the list of filters (open until then: the dropdown reads the
        /// filters it shows when it wakes), one for each animal type and none, each a toggle clicked.
        /// </summary>
        private static QueryDropdown AnimalFilter(GameObject parent)
        {
            QueryDropdown filter = Prefabs.Child<QueryDropdown>(parent, "Animal Filter");
            Prefabs.SetField(filter, "_animalTypeFilterQuery", true);
            Prefabs.Button(filter.gameObject, "Filter Button", filter.OnDropDownClicked);
            RectTransform template = Prefabs.Child<RectTransform>(filter.gameObject, "Filters");
            Prefabs.SetField(filter, "_animalTypeTemplate", template);
            foreach (AnimalTypeFilter type in System.Enum.GetValues(typeof(AnimalTypeFilter)))
            {
                Button button = Prefabs.Child<Button>(template.gameObject, type + " Filter");
                ComputerItemQuery query = button.gameObject.AddComponent<ComputerItemQuery>();
                Prefabs.SetField(query, "_animalTypeFilterToSet", type);
                button.onClick.AddListener(query.HandleClick);
                if (type == AnimalTypeFilter.None)
                {
                    Prefabs.SetField(filter, "_animalNoneItem", query);
                }
            }
            return filter;
        }

        /// <summary>The product screen (hidden until an entry is clicked): the amount's field (checked when submitted), minus, plus and buy.</summary>
        private static ComputerProductInfoScreen Product(GameObject app)
        {
            ComputerProductInfoScreen product = Prefabs.Child<ComputerProductInfoScreen>(app, "Product Screen");
            GameObject root = product.gameObject;
            TMP_InputField amount = Prefabs.Child<TMP_InputField>(root, "Amount Field");
            amount.text = "1";
            amount.onSubmit.AddListener(_ => product.CheckIfInputIsRight());
            Prefabs.SetField(product, "_amountInputField", amount);
            Prefabs.Button(root, "Minus Button", () => product.ModifyAmount(-1));
            Prefabs.Button(root, "Plus Button", () => product.ModifyAmount(1));
            Prefabs.Button(root, "Buy Button", product.BuyProduct);
            Prefabs.SetField(product, "_goBackButton", Prefabs.Child<Button>(root, "Back To Shop Button"));
            root.SetActive(false);
            return product;
        }

        /// <summary>
        /// The cart's button (its label and its animator), the cart's view (hidden until the button shows it: the rows,
        /// the total, the empty-cart line, the order button) and the summary the order button opens.
        /// </summary>
        private static void Cart(GameObject app, ComputerCartManager cart)
        {
            Button button = Prefabs.Button(app, "Cart Button", cart.ShowHideCart);
            Prefabs.SetField(cart, "_cartButtonText", Prefabs.Child<TextMeshProUGUI>(button.gameObject, "Label"));
            Prefabs.SetField(cart, "_cartTextAnimator", button.gameObject.AddComponent<Animator>());
            Prefabs.SetField(cart, "_cartArrowAnimator", Prefabs.Child<Animator>(button.gameObject, "Arrow"));
            GameObject view = Prefabs.Child<Transform>(app, "Cart View").gameObject;
            Prefabs.SetField(cart, "_cartViewObj", view);
            Prefabs.SetField(cart, "_cartParent", Prefabs.Child<Transform>(view, "Items"));
            Prefabs.SetField(cart, "_totalCost", Prefabs.Child<TextMeshProUGUI>(view, "Total Cost"));
            Prefabs.SetField(cart, "_emptyCartInformation", Prefabs.Child<TextMeshProUGUI>(view, "Empty Cart"));
            Prefabs.Button(view, "Order Button", cart.Order);
            view.SetActive(false);

            GameObject summary = Prefabs.Child<Transform>(app, "Summary").gameObject;
            Prefabs.SetField(cart, "_summaryObj", summary.transform);
            Prefabs.SetField(cart, "_summaryParent", Prefabs.Child<Transform>(summary, "Items"));
            Prefabs.SetField(cart, "_summaryTotalCost", Prefabs.Child<TextMeshProUGUI>(summary, "Total Cost"));
            Prefabs.SetField(cart, "_summaryMoney", Prefabs.Child<TextMeshProUGUI>(summary, "Money"));
            Prefabs.Button(summary, "Place Order Button", cart.PlaceOrder);
            Prefabs.Button(summary, "Close Summary Button", () => summary.SetActive(false));
            summary.SetActive(false);
        }
    }
}
