// Stand-in for the game's web backend: coins, emeralds, inventory, crystals, store and market (see Server.cs).
using System.Linq;
using Form = System.Collections.Generic.Dictionary<string, string>;

namespace GameServer
{
    public partial class Server
    {
        void ItemHandlers()
        {
            handlers["/ReloadInventory.php"] = f => Inventory();
            handlers["/LoadCrystalData.php"] = f => Crystals();
            handlers["/ReloadCoinsData.php"] = f => Player.Coins.ToString();
            handlers["/ReloadEmeraldsData.php"] = f => Player.Emeralds.ToString();
            handlers["/UpdateUserEmeralds.php"] = f => { Player.Emeralds = Int(f["sendData_0"]); return "success"; };
            handlers["/UpdateUserInventory.php"] = UpdateUserInventory;
            handlers["/InventoryItemRequest.php"] = InventoryItemRequest;
            handlers["/InventoryCrystalRequest.php"] = InventoryCrystalRequest;
            handlers["/ItemPurchaseOnStoreRequest.php"] = ItemPurchaseOnStore;
            handlers["/CrystalPurchaseOnStoreRequest.php"] = CrystalPurchaseOnStore;
            handlers["/PurchaseWithEmeralds.php"] = PurchaseWithEmeralds;
            handlers["/SaveDuelReward.php"] = SaveDuelReward;
            handlers["/CreateItemMarketOffer.php"] = CreateMarketOffer;
            handlers["/saveSellOfferToMarket.php"] = SaveSellOffer;
            handlers["/DeleteOfferFromMarket.php"] = DeleteOfferFromMarket;
            handlers["/PurchaseOnGlobalMarket.php"] = PurchaseOnGlobalMarket;
            handlers["/ClaimAllMarketSales.php"] = ClaimAllMarketSales;
            handlers["/LoadMarketNotificationsIds.php"] = f => Market.Count(o => o.SellerId == Player.Id && o.Sold > 0).ToString();
            handlers["/UploadMarketPlantPurchaseReport.php"] = f => Report("plant", f);
            handlers["/UploadMarketCratePurchaseReport.php"] = f => Report("crate", f);
        }

        // The 20 slots as "item id,amount," pairs, an empty slot "-1,0,".
        string Inventory()
        {
            return string.Concat(Enumerable.Range(0, 20).Select(i => Player.ItemID[i] + "," + (Player.ItemID[i] < 0 ? 0 : Player.ItemAmount[i]) + ","));
        }

        string Crystals()
        {
            return string.Join(",", Player.Crystals);
        }

        // Onto the slot holding the item, else the first empty one; false when the inventory is full.
        bool AddItem(int id, int amount)
        {
            int slot = System.Array.IndexOf(Player.ItemID, id);
            if (slot < 0)
            {
                slot = System.Array.IndexOf(Player.ItemID, -1);
                if (slot < 0)
                {
                    return false;
                }
                Player.ItemID[slot] = id;
                Player.ItemAmount[slot] = 0;
            }
            Player.ItemAmount[slot] += amount;
            return true;
        }

        // False when the inventory holds fewer of the item.
        bool RemoveItem(int id, int amount)
        {
            int slot = System.Array.IndexOf(Player.ItemID, id);
            if (slot < 0 || Player.ItemAmount[slot] < amount)
            {
                return false;
            }
            Player.ItemAmount[slot] -= amount;
            if (Player.ItemAmount[slot] == 0)
            {
                Player.ItemID[slot] = -1;
            }
            return true;
        }

        // One slot a field: "<id length><amount length>", three glyphs, id, amount; an empty
        // slot is two random digits and five glyphs, too short for the lengths it shows.
        string UpdateUserInventory(Form f)
        {
            for (int i = 0; i < 20; i++)
            {
                string slot = f["sendData_" + i];
                int idLength = slot[0] - '0', amountLength = slot[1] - '0';
                bool filled = slot.Length == 5 + idLength + amountLength;
                Player.ItemID[i] = filled ? int.Parse(slot.Substring(5, idLength)) : -1;
                Player.ItemAmount[i] = filled ? int.Parse(slot.Substring(5 + idLength, amountLength)) : 0;
            }
            return "success";
        }

        // One of the item is used; none left is "error on amount".
        string InventoryItemRequest(Form f)
        {
            return RemoveItem(Int(f["sendData_0"]), 1) ? Inventory() : "error on amount";
        }

        string InventoryCrystalRequest(Form f)
        {
            int[] use = Ints(f["sendData_0"]);
            if (Player.Crystals[use[0]] < use[1])
            {
                return "error";
            }
            Player.Crystals[use[0]] -= use[1];
            return "success";
        }

        // Item and amount; total and currency (0 coins, 1 emeralds). Answers the inventory.
        string ItemPurchaseOnStore(Form f)
        {
            int[] item = Ints(f["sendData_0"]);
            int[] price = Ints(f["sendData_1"]);
            bool coins = price[1] == 0;
            if ((coins ? Player.Coins : Player.Emeralds) < price[0] || !AddItem(item[0], item[1]))
            {
                return "error";
            }
            if (coins)
            {
                Player.Coins -= price[0];
                Player.CoinsUsed += price[0];
            }
            else
            {
                Player.Emeralds -= price[0];
                Player.EmeraldsUsed += price[0];
            }
            return Inventory();
        }

        // Crystal slot and amount; the total in coins. Answers the crystals.
        string CrystalPurchaseOnStore(Form f)
        {
            int[] crystal = Ints(f["sendData_0"]);
            int total = Int(f["sendData_1"]);
            if (Player.Coins < total)
            {
                return "error";
            }
            Player.Coins -= total;
            Player.CoinsUsed += total;
            Player.Crystals[crystal[0]] += crystal[1];
            return Crystals();
        }

        // Product (0 a thousand coins, 1 full energy, 2 full hunger, 3 full mood) and its price;
        // the dragon's most hunger.
        string PurchaseWithEmeralds(Form f)
        {
            int[] purchase = Ints(f["sendData_0"]);
            if (Player.Emeralds < purchase[1])
            {
                return "error";
            }
            Player.Emeralds -= purchase[1];
            Player.EmeraldsUsed += purchase[1];
            if (purchase[0] == 0)
            {
                Player.Coins += 1000;
            }
            else if (purchase[0] == 1)
            {
                Player.Energy = 100;
            }
            else if (purchase[0] == 2)
            {
                Player.Hunger = Float(Values(f["sendData_1"], 1)[0]);
            }
            else
            {
                Player.Mood = 100;
            }
            return "success";
        }

        // The beaten opponent and the coins won; the crystal slot and amount won.
        string SaveDuelReward(Form f)
        {
            int[] coins = Ints(f["sendData_0"]);
            int[] crystals = Ints(f["sendData_1"]);
            Player.Coins += coins[1];
            Player.Crystals[crystals[0]] += crystals[1];
            return "success";
        }

        // Item (or crystal slot) and amount; price per unit; "1" an item, "0" crystals. The offered
        // amount leaves the inventory; answers the inventory or the crystals.
        string CreateMarketOffer(Form f)
        {
            int[] item = Ints(f["sendData1"]);
            bool isItem = f["sendData3"] == "1";
            if (isItem ? !RemoveItem(item[0], item[1]) : Player.Crystals[item[0]] < item[1])
            {
                return "error";
            }
            if (!isItem)
            {
                Player.Crystals[item[0]] -= item[1];
            }
            Market.Add(new Offer { Id = nextOffer++, SellerId = Player.Id, Kind = isItem ? "item" : "crystal", ItemID = item[0], Amount = item[1], Price = Int(f["sendData2"]) });
            return isItem ? Inventory() : Crystals();
        }

        // An offer of the tree and crate market (plain fields).
        string SaveSellOffer(Form f)
        {
            Market.Add(new Offer
            {
                Id = nextOffer++, SellerId = Player.Id, Kind = f["itemType"], ItemID = int.Parse(f["itemID"]), Price = int.Parse(f["price"]),
                Currency = int.Parse(f["currency"]), Amount = int.Parse(f["amount"]),
            });
            return "success";
        }

        // An own offer goes back to the inventory or the crystals.
        string DeleteOfferFromMarket(Form f)
        {
            int id = Int(f["sendData"]);
            Offer offer = Market.FirstOrDefault(o => o.Id == id && o.SellerId == Player.Id);
            if (offer == null || (offer.Kind == "item" && !AddItem(offer.ItemID, offer.Amount)))
            {
                return "error";
            }
            if (offer.Kind == "crystal")
            {
                Player.Crystals[offer.ItemID] += offer.Amount;
            }
            Player.Coins += offer.Sold;
            Market.Remove(offer);
            return offer.Kind == "item" ? Inventory() : Crystals();
        }

        // Two callers: sendData_0 framed (amount, offer id) with sendData_1 "1" an item, answered
        // with the inventory or the crystals; or the plain marketID and sellerUserId of a whole
        // tree or crate offer, answered "success". The seller's coins wait on the offer.
        string PurchaseOnGlobalMarket(Form f)
        {
            bool framed = f.ContainsKey("sendData_0");
            int[] bought = framed ? Ints(f["sendData_0"]) : null;
            int id = framed ? bought[1] : int.Parse(f["marketID"]);
            Offer offer = Market.FirstOrDefault(o => o.Id == id && o.SellerId != Player.Id && (framed || o.SellerId.ToString() == f["sellerUserId"]));
            int amount = framed ? bought[0] : offer?.Amount ?? 0;
            if (offer == null || amount <= 0 || amount > offer.Amount || Player.Coins < offer.Price * amount)
            {
                return "error";
            }
            if (offer.Kind == "crystal")
            {
                Player.Crystals[offer.ItemID] += amount;
            }
            else if (offer.Kind != "tree" && !AddItem(offer.ItemID, amount))
            {
                return "error";
            }
            Player.Coins -= offer.Price * amount;
            offer.Amount -= amount;
            offer.Sold += offer.Price * amount;
            if (!framed)
            {
                return "success";
            }
            return offer.Kind == "crystal" ? Crystals() : Inventory();
        }

        // The coins of every own offer's sales; sold-out offers leave the market.
        string ClaimAllMarketSales(Form f)
        {
            int total = 0;
            foreach (Offer offer in Market.Where(o => o.SellerId == Player.Id))
            {
                total += offer.Sold;
                offer.Sold = 0;
            }
            Market.RemoveAll(o => o.SellerId == Player.Id && o.Amount == 0);
            Player.Coins += total;
            return total.ToString();
        }

        string Report(string kind, Form f)
        {
            Reports.Add(kind + "," + string.Join(",", f.Where(field => field.Key != "randomKey").Select(field => field.Key + "=" + field.Value)));
            return "success";
        }
    }
}
