/*
 * Builds the two-level news menu for one of three interface languages, then marks which entries
 * the current user may open. GetMenu_SC, GetMenu_TC and GetMenu_EN each build five top-level
 * MenuModel entries, and two of those hold six child entries each. Across the builders, Id,
 * ListType, ItemType and the Alt shortcuts are the same; the display text, the table names and the
 * language prefix of Name differ. GetRigthMenu picks a builder from a language string and reads
 * the shared CommonFunction.dtRightMenu table. It matches each entry's Name against the authCode
 * column to set IsEnable and, for market codes, replaces Id with the code's last dash-separated
 * part. The table has to be filled before GetRigthMenu runs, or the permission pass is skipped.
 */
using System;
using SelvoFen.Model;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;

namespace TelreLio.Common
{
    /// <summary>
    /// 菜单帮助类
    /// </summary>
    public class MenuTools
    {
        /// <summary>
        /// 返回菜单列表，简体菜单
        /// </summary>
        /// <returns></returns>
        public static List<MenuModel> GetMenu_SC() {
            // Each call creates a new list and new MenuModel objects, so a caller can change
            // IsEnable or Id on the result without touching menus returned by earlier calls.
            List<MenuModel> menuList = new List<MenuModel>();
            // The single Item variable is reused for each top-level entry; each entry must be
            // added to menuList before Item is pointed at the next new MenuModel.
            MenuModel Item = new MenuModel();
            Item.Text = "每日十大(T)";
            // The shortcut is Alt plus the letter shown in parentheses in Text; Keys values
            // combine with a bitwise OR, so Keys.T | Keys.Alt is one value meaning Alt+T.
            Item.key = Keys.T | Keys.Alt;
            // Id and ListType take the enum member's name as a string, e.g. ListType.TopNews
            // becomes "TopNews"; for top-level entries Id equals ListType, while children take
            // their Id from the sub-type enum.
            Item.Id = EnumType.ListType.TopNews.ToString();
            Item.ListType = EnumType.ListType.TopNews.ToString();
            // Name is the permission code GetRigthMenu looks up in the authCode column, so it has
            // to match the stored code; the SC- prefix keeps simplified-menu permissions apart
            // from the other languages.
            Item.Name = "SC-TOPNEWS";
            Item.TableName = "panzhong_sc";
            menuList.Add(Item);
            Item = new MenuModel();
            Item.Text = "盘中信息(W)";
            Item.key = Keys.W | Keys.Alt;
            Item.Id = EnumType.ListType.PZ.ToString();
            Item.ListType = EnumType.ListType.PZ.ToString();
            // The PZ parent carries a default ItemType of BuyLowSellHigh that none of its six
            // children reuse; each child names its own PZType.
            Item.ItemType = EnumType.PZType.BuyLowSellHigh.ToString();
            Item.Name = "SC-BLSH-0";
            Item.TableName = "panzhong_sc";
            // This list is attached to the PZ parent only after its last child is added; children
            // get no TableName here.
            List<MenuModel> childList = new List<MenuModel>();
     
            MenuModel secondItem = new MenuModel();
            secondItem.Text = "盘后扫描(A)";
            secondItem.key = Keys.A | Keys.Alt;
            secondItem.Id = EnumType.PZType.Market.ToString();
            secondItem.ListType = EnumType.ListType.PZ.ToString();
            secondItem.ItemType = EnumType.PZType.Market.ToString();
            // Child Name suffixes do not follow menu order: this first child is BLSH-3 and the
            // parent is BLSH-0. The lookup uses the whole Name, so the position in childList and
            // the suffix are independent.
            secondItem.Name = "SC-BLSH-3";
            childList.Add(secondItem);

            secondItem = new MenuModel();
            secondItem.Text = "公司动态(N)";
            secondItem.key = Keys.N | Keys.Alt;
            secondItem.Id = EnumType.PZType.Company.ToString();
            secondItem.ListType = EnumType.ListType.PZ.ToString();
            secondItem.ItemType = EnumType.PZType.Company.ToString();
            secondItem.Name = "SC-BLSH-4";
            childList.Add(secondItem);

            secondItem = new MenuModel();
            secondItem.Text = "热点扫描(H)";
            secondItem.key = Keys.H | Keys.Alt;
            secondItem.Id = EnumType.PZType.HotTalk.ToString();
            secondItem.ListType = EnumType.ListType.PZ.ToString();
            secondItem.ItemType = EnumType.PZType.HotTalk.ToString();
            secondItem.Name = "SC-BLSH-1";
            childList.Add(secondItem);

            secondItem = new MenuModel();
            secondItem.Text = "重要提示(I)";
            secondItem.key = Keys.I | Keys.Alt;
            secondItem.Id = EnumType.PZType.Alert.ToString();
            secondItem.ListType = EnumType.ListType.PZ.ToString();
            secondItem.ItemType = EnumType.PZType.Alert.ToString();
            secondItem.Name = "SC-BLSH-5";
            childList.Add(secondItem);

            secondItem = new MenuModel();
            secondItem.Text = "宏观政策(P)";
            secondItem.key = Keys.P | Keys.Alt;
            secondItem.Id = EnumType.PZType.MacroPolicy.ToString();
            secondItem.ListType = EnumType.ListType.PZ.ToString();
            secondItem.ItemType = EnumType.PZType.MacroPolicy.ToString();
            secondItem.Name = "SC-BLSH-6";
            childList.Add(secondItem);

            secondItem = new MenuModel();
            secondItem.Text = "产业聚焦(Q)";
            secondItem.key = Keys.Q | Keys.Alt;
            secondItem.Id = EnumType.PZType.SectorFocus.ToString();
            secondItem.ListType = EnumType.ListType.PZ.ToString();
            secondItem.ItemType = EnumType.PZType.SectorFocus.ToString();
            secondItem.Name = "SC-BLSH-2";
            childList.Add(secondItem);
            // The children can be reached only through this parent, because GetRigthMenu walks
            // each top-level entry's childList and goes no deeper.
            Item.childList = childList;
            menuList.Add(Item);

            Item = new MenuModel();
            Item.Text = "早知道(E)";
            Item.key = Keys.E | Keys.Alt;
            Item.Id = EnumType.ListType.EarlyBird.ToString();
            Item.ListType = EnumType.ListType.EarlyBird.ToString();
            Item.Name = "SC-EARLYBIRD";
            // EarlyBird and Strategy share one table name and have no children or ItemType; they
            // differ only in Text, ListType, Id and Name.
            Item.TableName = "zzdjc_sc";
            menuList.Add(Item);

            Item = new MenuModel();
            Item.Text = "决策参考(G)";
            Item.key = Keys.G | Keys.Alt;
            Item.Id = EnumType.ListType.Strategy.ToString();
            Item.ListType = EnumType.ListType.Strategy.ToString();
            Item.Name = "SC-STRATEGY";
            Item.TableName = "zzdjc_sc";
            menuList.Add(Item);

            Item = new MenuModel();
            Item.Text = "市场信息(M)";
            Item.key = Keys.M | Keys.Alt;
            Item.Id = EnumType.ListType.Markets.ToString();
            Item.ListType = EnumType.ListType.Markets.ToString();
            // The Markets parent defaults to ItemType Close_China. Its Name ends in -7, so once a
            // permission row matches, GetRigthMenu replaces its Id "Markets" with "7".
            Item.ItemType = EnumType.MarketType.Close_China.ToString();
            Item.Name = "SC-MARKETS-7";
            // Pointing childList at a new list leaves the PZ parent holding the earlier one; the
            // two parents never share a child list.
            childList = new List<MenuModel>();
            secondItem = new MenuModel();
            secondItem.Text = "股票(S)";
            secondItem.key = Keys.S | Keys.Alt;
            secondItem.Id = EnumType.MarketType.Close_Stock.ToString();
            secondItem.ListType = EnumType.ListType.Markets.ToString();
            secondItem.ItemType = EnumType.MarketType.Close_Stock.ToString();
            // Worked example of the Id rewrite: authCode "SC-MARKETS-24" splits on '-' into "SC",
            // "MARKETS", "24", so a permitted Stocks child gets Id "24". When no row matches, its
            // Id stays "Close_Stock".
            secondItem.Name = "SC-MARKETS-24";
            childList.Add(secondItem);

            secondItem = new MenuModel();
            secondItem.Text = "债券(B)";
            secondItem.key = Keys.B | Keys.Alt;
            secondItem.Id = EnumType.MarketType.Close_Bonds.ToString();
            secondItem.ListType = EnumType.ListType.Markets.ToString();
            secondItem.ItemType = EnumType.MarketType.Close_Bonds.ToString();
            secondItem.Name = "SC-MARKETS-23";
            childList.Add(secondItem);

            secondItem = new MenuModel();
            secondItem.Text = "货币(R)";
            secondItem.key = Keys.R | Keys.Alt;
            secondItem.Id = EnumType.MarketType.Close_Currencies.ToString();
            secondItem.ListType = EnumType.ListType.Markets.ToString();
            secondItem.ItemType = EnumType.MarketType.Close_Currencies.ToString();
            secondItem.Name = "SC-MARKETS-21";
            childList.Add(secondItem);

            secondItem = new MenuModel();
            secondItem.Text = "期货(F)";
            secondItem.key = Keys.F | Keys.Alt;
            secondItem.Id = EnumType.MarketType.Close_Futures.ToString();
            secondItem.ListType = EnumType.ListType.Markets.ToString();
            secondItem.ItemType = EnumType.MarketType.Close_Futures.ToString();
            secondItem.Name = "SC-MARKETS-20";
            childList.Add(secondItem);

            secondItem = new MenuModel();
            secondItem.Text = "大宗商品(C)";
            secondItem.key = Keys.C | Keys.Alt;
            secondItem.Id = EnumType.MarketType.Close_Commodities.ToString();
            secondItem.ListType = EnumType.ListType.Markets.ToString();
            secondItem.ItemType = EnumType.MarketType.Close_Commodities.ToString();
            secondItem.Name = "SC-MARKETS-22";
            childList.Add(secondItem);

            secondItem = new MenuModel();
            secondItem.Text = "沪港通(O)";
            secondItem.key = Keys.O | Keys.Alt;
            secondItem.Id = EnumType.MarketType.Close_ShHkStockConnect.ToString();
            secondItem.ListType = EnumType.ListType.Markets.ToString();
            secondItem.ItemType = EnumType.MarketType.Close_ShHkStockConnect.ToString();
            secondItem.Name = "SC-MARKETS-43";
            childList.Add(secondItem);
            Item.childList = childList;
            menuList.Add(Item);

            // The list always holds five top-level entries, in this order: TopNews, PZ, EarlyBird,
            // Strategy, Markets.
            return menuList;
        }

        /// <summary>
        /// 返回菜单列表，正体菜单
        /// </summary>
        /// <returns></returns>
        public static List<MenuModel> GetMenu_TC()
        {
            // Same structure, Ids, ListTypes, ItemTypes and shortcuts as GetMenu_SC; only the
            // traditional-character Text, the TC- prefix in Name and the _tc table names differ. A
            // structural change has to be repeated in all three builders.
            List<MenuModel> menuList = new List<MenuModel>();
            MenuModel Item = new MenuModel();
            Item.Text = "每日十大(T)";
            Item.key = Keys.T | Keys.Alt;
            Item.Id = EnumType.ListType.TopNews.ToString();
            Item.ListType = EnumType.ListType.TopNews.ToString();
            Item.Name = "TC-TOPNEWS";
            Item.TableName = "zzdjc_tc";
            menuList.Add(Item);
            Item = new MenuModel();
            Item.Text = "盤中信息(W)";
            Item.key = Keys.W | Keys.Alt;
            Item.Id = EnumType.ListType.PZ.ToString();
            Item.ListType = EnumType.ListType.PZ.ToString();
            Item.ItemType = EnumType.PZType.BuyLowSellHigh.ToString();
            // Permission codes are separate per language, so a row for SC-BLSH-0 does not enable
            // this TC-BLSH-0 entry.
            Item.Name = "TC-BLSH-0";
            Item.TableName = "panzhong_tc";
            List<MenuModel> childList = new List<MenuModel>();

            MenuModel secondItem = new MenuModel();
            secondItem.Text = "盤后掃描(A)";
            secondItem.key = Keys.A | Keys.Alt;
            secondItem.Id = EnumType.PZType.Market.ToString();
            secondItem.ListType = EnumType.ListType.PZ.ToString();
            secondItem.ItemType = EnumType.PZType.Market.ToString();
            secondItem.Name = "TC-BLSH-3";
            childList.Add(secondItem);

            secondItem = new MenuModel();
            secondItem.Text = "公司動態(N)";
            secondItem.key = Keys.N | Keys.Alt;
            secondItem.Id = EnumType.PZType.Company.ToString();
            secondItem.ListType = EnumType.ListType.PZ.ToString();
            secondItem.ItemType = EnumType.PZType.Company.ToString();
            secondItem.Name = "TC-BLSH-4";
            childList.Add(secondItem);

            secondItem = new MenuModel();
            secondItem.Text = "熱點掃描(H)";
            secondItem.key = Keys.H | Keys.Alt;
            secondItem.Id = EnumType.PZType.HotTalk.ToString();
            secondItem.ListType = EnumType.ListType.PZ.ToString();
            secondItem.ItemType = EnumType.PZType.HotTalk.ToString();
            secondItem.Name = "TC-BLSH-1";
            childList.Add(secondItem);

            secondItem = new MenuModel();
            secondItem.Text = "重要提示(I)";
            secondItem.key = Keys.I | Keys.Alt;
            secondItem.Id = EnumType.PZType.Alert.ToString();
            secondItem.ListType = EnumType.ListType.PZ.ToString();
            secondItem.ItemType = EnumType.PZType.Alert.ToString();
            secondItem.Name = "TC-BLSH-5";
            childList.Add(secondItem);

            secondItem = new MenuModel();
            secondItem.Text = "宏觀政策(P)";
            secondItem.key = Keys.P | Keys.Alt;
            secondItem.Id = EnumType.PZType.MacroPolicy.ToString();
            secondItem.ListType = EnumType.ListType.PZ.ToString();
            secondItem.ItemType = EnumType.PZType.MacroPolicy.ToString();
            secondItem.Name = "TC-BLSH-6";
            childList.Add(secondItem);

            secondItem = new MenuModel();
            secondItem.Text = "產業聚焦(Q)";
            secondItem.key = Keys.Q | Keys.Alt;
            secondItem.Id = EnumType.PZType.SectorFocus.ToString();
            secondItem.ListType = EnumType.ListType.PZ.ToString();
            secondItem.ItemType = EnumType.PZType.SectorFocus.ToString();
            secondItem.Name = "TC-BLSH-2";
            childList.Add(secondItem);
            Item.childList = childList;
            menuList.Add(Item);

            Item = new MenuModel();
            Item.Text = "早知道(E)";
            Item.key = Keys.E | Keys.Alt;
            Item.Id = EnumType.ListType.EarlyBird.ToString();
            Item.ListType = EnumType.ListType.EarlyBird.ToString();
            Item.Name = "TC-EARLYBIRD";
            Item.TableName = "zzdjc_tc";
            menuList.Add(Item);

            Item = new MenuModel();
            Item.Text = "決策參考(G)";
            Item.key = Keys.G | Keys.Alt;
            Item.Id = EnumType.ListType.Strategy.ToString();
            Item.ListType = EnumType.ListType.Strategy.ToString();
            Item.Name = "TC-STRATEGY";
            Item.TableName = "zzdjc_tc";
            menuList.Add(Item);

            Item = new MenuModel();
            Item.Text = "市場信息(M)";
            Item.key = Keys.M | Keys.Alt;
            Item.Id = EnumType.ListType.Markets.ToString();
            Item.ListType = EnumType.ListType.Markets.ToString();
            Item.ItemType = EnumType.MarketType.Close_China.ToString();
            // The same numeric suffixes as the simplified menu are used, so after the rewrite the
            // TC Markets entries end up with the same Ids ("7", "24", and so on) as their SC
            // counterparts.
            Item.Name = "TC-MARKETS-7";
            childList = new List<MenuModel>();
            secondItem = new MenuModel();
            secondItem.Text = "股票(S)";
            secondItem.key = Keys.S | Keys.Alt;
            secondItem.Id = EnumType.MarketType.Close_Stock.ToString();
            secondItem.ListType = EnumType.ListType.Markets.ToString();
            secondItem.ItemType = EnumType.MarketType.Close_Stock.ToString();
            secondItem.Name = "TC-MARKETS-24";
            childList.Add(secondItem);

            secondItem = new MenuModel();
            secondItem.Text = "債券(B)";
            secondItem.key = Keys.B | Keys.Alt;
            secondItem.Id = EnumType.MarketType.Close_Bonds.ToString();
            secondItem.ListType = EnumType.ListType.Markets.ToString();
            secondItem.ItemType = EnumType.MarketType.Close_Bonds.ToString();
            secondItem.Name = "TC-MARKETS-23";
            childList.Add(secondItem);

            secondItem = new MenuModel();
            secondItem.Text = "貨幣(R)";
            secondItem.key = Keys.R | Keys.Alt;
            secondItem.Id = EnumType.MarketType.Close_Currencies.ToString();
            secondItem.ListType = EnumType.ListType.Markets.ToString();
            secondItem.ItemType = EnumType.MarketType.Close_Currencies.ToString();
            secondItem.Name = "TC-MARKETS-21";
            childList.Add(secondItem);

            secondItem = new MenuModel();
            secondItem.Text = "期貨(F)";
            secondItem.key = Keys.F | Keys.Alt;
            secondItem.Id = EnumType.MarketType.Close_Futures.ToString();
            secondItem.ListType = EnumType.ListType.Markets.ToString();
            secondItem.ItemType = EnumType.MarketType.Close_Futures.ToString();
            secondItem.Name = "TC-MARKETS-20";
            childList.Add(secondItem);

            secondItem = new MenuModel();
            secondItem.Text = "大宗商品(C)";
            secondItem.key = Keys.C | Keys.Alt;
            secondItem.Id = EnumType.MarketType.Close_Commodities.ToString();
            secondItem.ListType = EnumType.ListType.Markets.ToString();
            secondItem.ItemType = EnumType.MarketType.Close_Commodities.ToString();
            secondItem.Name = "TC-MARKETS-22";
            childList.Add(secondItem);

            secondItem = new MenuModel();
            secondItem.Text = "滬港通(O)";
            secondItem.key = Keys.O | Keys.Alt;
            secondItem.Id = EnumType.MarketType.Close_ShHkStockConnect.ToString();
            secondItem.ListType = EnumType.ListType.Markets.ToString();
            secondItem.ItemType = EnumType.MarketType.Close_ShHkStockConnect.ToString();
            secondItem.Name = "TC-MARKETS-43";
            childList.Add(secondItem);
            Item.childList = childList;
            menuList.Add(Item);

            // Returns five top-level entries in the same order as GetMenu_SC, so index positions
            // match between the two languages.
            return menuList;
        }

        /// <summary>
        /// 返回菜单列表，英文菜单
        /// </summary>
        /// <returns></returns>
        public static List<MenuModel> GetMenu_EN()
        {
            // English variant: the same five entries and twelve children as the Chinese builders,
            // with English Text and the EN- prefix on each Name.
            List<MenuModel> menuList = new List<MenuModel>();
            MenuModel Item = new MenuModel();
            Item.Text = "Top News(T)";
            Item.key = Keys.T | Keys.Alt;
            Item.Id = EnumType.ListType.TopNews.ToString();
            Item.ListType = EnumType.ListType.TopNews.ToString();
            Item.Name = "EN-TOPNEWS";
            Item.TableName = "zzdjc_en";
            menuList.Add(Item);
            Item = new MenuModel();
            // Shortcut letters are copied from the Chinese menus rather than taken from the
            // English words, so each key opens the same list in every language.
            Item.Text = "Buy-Low-Sell-High(W)";
            Item.key = Keys.W | Keys.Alt;
            Item.Id = EnumType.ListType.PZ.ToString();
            Item.ListType = EnumType.ListType.PZ.ToString();
            Item.ItemType = EnumType.PZType.BuyLowSellHigh.ToString();
            Item.Name = "EN-BLSH-0";
            Item.TableName = "panzhong_en";
            List<MenuModel> childList = new List<MenuModel>();

            MenuModel secondItem = new MenuModel();
            secondItem.Text = "After Market(A)";
            secondItem.key = Keys.A | Keys.Alt;
            secondItem.Id = EnumType.PZType.Market.ToString();
            secondItem.ListType = EnumType.ListType.PZ.ToString();
            secondItem.ItemType = EnumType.PZType.Market.ToString();
            secondItem.Name = "EN-BLSH-3";
            childList.Add(secondItem);

            secondItem = new MenuModel();
            secondItem.Text = "Company News(N)";
            secondItem.key = Keys.N | Keys.Alt;
            secondItem.Id = EnumType.PZType.Company.ToString();
            secondItem.ListType = EnumType.ListType.PZ.ToString();
            secondItem.ItemType = EnumType.PZType.Company.ToString();
            secondItem.Name = "EN-BLSH-4";
            childList.Add(secondItem);

            secondItem = new MenuModel();
            secondItem.Text = "Hot Talk(H)";
            secondItem.key = Keys.H | Keys.Alt;
            secondItem.Id = EnumType.PZType.HotTalk.ToString();
            secondItem.ListType = EnumType.ListType.PZ.ToString();
            secondItem.ItemType = EnumType.PZType.HotTalk.ToString();
            secondItem.Name = "EN-BLSH-1";
            childList.Add(secondItem);

            secondItem = new MenuModel();
            secondItem.Text = "Important Notes(I)";
            secondItem.key = Keys.I | Keys.Alt;
            secondItem.Id = EnumType.PZType.Alert.ToString();
            secondItem.ListType = EnumType.ListType.PZ.ToString();
            secondItem.ItemType = EnumType.PZType.Alert.ToString();
            secondItem.Name = "EN-BLSH-5";
            childList.Add(secondItem);

            secondItem = new MenuModel();
            secondItem.Text = "Macro Policy(P)";
            secondItem.key = Keys.P | Keys.Alt;
            secondItem.Id = EnumType.PZType.MacroPolicy.ToString();
            secondItem.ListType = EnumType.ListType.PZ.ToString();
            secondItem.ItemType = EnumType.PZType.MacroPolicy.ToString();
            secondItem.Name = "EN-BLSH-6";
            childList.Add(secondItem);

            secondItem = new MenuModel();
            secondItem.Text = "Sector Focus(Q)";
            secondItem.key = Keys.Q | Keys.Alt;
            secondItem.Id = EnumType.PZType.SectorFocus.ToString();
            secondItem.ListType = EnumType.ListType.PZ.ToString();
            secondItem.ItemType = EnumType.PZType.SectorFocus.ToString();
            secondItem.Name = "EN-BLSH-2";
            childList.Add(secondItem);
            Item.childList = childList;
            menuList.Add(Item);

            Item = new MenuModel();
            Item.Text = "Early Bird(E)";
            Item.key = Keys.E | Keys.Alt;
            Item.Id = EnumType.ListType.EarlyBird.ToString();
            Item.ListType = EnumType.ListType.EarlyBird.ToString();
            Item.Name = "EN-EARLYBIRD";
            Item.TableName = "zzdjc_en";
            menuList.Add(Item);

            Item = new MenuModel();
            Item.Text = "Strategy(G)";
            Item.key = Keys.G | Keys.Alt;
            Item.Id = EnumType.ListType.Strategy.ToString();
            Item.ListType = EnumType.ListType.Strategy.ToString();
            Item.Name = "EN-STRATEGY";
            Item.TableName = "zzdjc_en";
            menuList.Add(Item);

            Item = new MenuModel();
            Item.Text = "Markets(M)";
            Item.key = Keys.M | Keys.Alt;
            Item.Id = EnumType.ListType.Markets.ToString();
            Item.ListType = EnumType.ListType.Markets.ToString();
            Item.ItemType = EnumType.MarketType.Close_China.ToString();
            Item.Name = "EN-MARKETS-7";
            childList = new List<MenuModel>();
            secondItem = new MenuModel();
            secondItem.Text = "Stocks(S)";
            secondItem.key = Keys.S | Keys.Alt;
            secondItem.Id = EnumType.MarketType.Close_Stock.ToString();
            secondItem.ListType = EnumType.ListType.Markets.ToString();
            secondItem.ItemType = EnumType.MarketType.Close_Stock.ToString();
            secondItem.Name = "EN-MARKETS-24";
            childList.Add(secondItem);

            secondItem = new MenuModel();
            secondItem.Text = "Bonds(B)";
            secondItem.key = Keys.B | Keys.Alt;
            secondItem.Id = EnumType.MarketType.Close_Bonds.ToString();
            secondItem.ListType = EnumType.ListType.Markets.ToString();
            secondItem.ItemType = EnumType.MarketType.Close_Bonds.ToString();
            secondItem.Name = "EN-MARKETS-23";
            childList.Add(secondItem);

            secondItem = new MenuModel();
            secondItem.Text = "Currencies(R)";
            secondItem.key = Keys.R | Keys.Alt;
            secondItem.Id = EnumType.MarketType.Close_Currencies.ToString();
            secondItem.ListType = EnumType.ListType.Markets.ToString();
            secondItem.ItemType = EnumType.MarketType.Close_Currencies.ToString();
            secondItem.Name = "EN-MARKETS-21";
            childList.Add(secondItem);

            secondItem = new MenuModel();
            secondItem.Text = "Futures(F)";
            secondItem.key = Keys.F | Keys.Alt;
            secondItem.Id = EnumType.MarketType.Close_Futures.ToString();
            secondItem.ListType = EnumType.ListType.Markets.ToString();
            secondItem.ItemType = EnumType.MarketType.Close_Futures.ToString();
            secondItem.Name = "EN-MARKETS-20";
            childList.Add(secondItem);

            secondItem = new MenuModel();
            secondItem.Text = "Commodities(C)";
            secondItem.key = Keys.C | Keys.Alt;
            secondItem.Id = EnumType.MarketType.Close_Commodities.ToString();
            secondItem.ListType = EnumType.ListType.Markets.ToString();
            secondItem.ItemType = EnumType.MarketType.Close_Commodities.ToString();
            secondItem.Name = "EN-MARKETS-22";
            childList.Add(secondItem);

            secondItem = new MenuModel();
            // Alt+O here, like the other shortcuts, matches the Chinese menus so muscle memory
            // carries across a language switch.
            secondItem.Text = "SH-HK Stock Connect(O)";
            secondItem.key = Keys.O | Keys.Alt;
            secondItem.Id = EnumType.MarketType.Close_ShHkStockConnect.ToString();
            secondItem.ListType = EnumType.ListType.Markets.ToString();
            secondItem.ItemType = EnumType.MarketType.Close_ShHkStockConnect.ToString();
            secondItem.Name = "EN-MARKETS-43";
            childList.Add(secondItem);
            Item.childList = childList;
            menuList.Add(Item);

            // Returns five top-level entries in the same order as the other two builders.
            return menuList;
        }

        /// <summary>
        /// Returns the menu for a language code matched against the EnumType.Language names EN, SC
        /// and TC, with permissions applied from CommonFunction.dtRightMenu. Any other string, null
        /// included, gives an empty list, and the permission loop then has nothing to visit.
        /// </summary>
        public static List<MenuModel> GetRigthMenu(string language)
        {
            List<MenuModel> menuList = new List<MenuModel>();
            // String == is an ordinal, case-sensitive comparison, so "en" does not select the
            // English menu.
            if (language == EnumType.Language.EN.ToString())
            {
                menuList = GetMenu_EN();
            }
            else if (language == EnumType.Language.SC.ToString())
                menuList = GetMenu_SC();
             else if (language == EnumType.Language.TC.ToString())
            {
                menuList = GetMenu_TC();
            }

            // When the permission table is null or has no rows, the entries come back as built:
            // IsEnable keeps MenuModel's initial value and every Id stays its enum name.
            if (CommonFunction.dtRightMenu != null && CommonFunction.dtRightMenu.Rows.Count > 0)
            {
                foreach (MenuModel item in menuList)
                {
                    //确认是否有权限
                    DataRow[] dr = CommonFunction.dtRightMenu.Select(string.Format("authCode = '{0}'   ", item.Name));
                    // The Select call above builds a DataTable filter expression with Name in
                    // single quotes. Only the first matching row is read, so duplicate authCode
                    // rows change nothing. A match enables the entry, and no match sets IsEnable
                    // to false.
                    if (dr != null && dr.Length > 0)
                    {
                        item.IsEnable = true;
                        // Only codes containing "MARKETS" get their Id rewritten; BLSH codes keep
                        // the enum name as Id. The text tested is the row's stored authCode, not
                        // item.Name.
                        if (dr[0]["authCode"].ToString().Contains("MARKETS"))
                        {
                            string[] tmpArr = dr[0]["authCode"].ToString().Split('-');
                            // The rewrite needs exactly three dash-separated parts; a four-part
                            // code such as "SC-MARKETS-7-X" leaves Id unchanged.
                            if (tmpArr != null && tmpArr.Length == 3)
                            {
                                // The third part is used as text, so Id takes whatever follows the
                                // second dash, e.g. "7" for the Markets parent.
                                string tmpItemType = tmpArr[2];
                                item.Id = tmpItemType;
                            }
                        }
                    }
                    else item.IsEnable = false;

                    // Children are checked whether or not the parent matched, so a child can come
                    // out enabled under a disabled parent.
                    if (item.childList != null)
                    {
                        foreach (MenuModel secondItem in item.childList)
                        {
                            // Same lookup and Id rewrite as for top-level entries; for example, a
                            // row for EN-MARKETS-43 turns the Stock Connect child's Id into "43".
                            DataRow[] dr1 = CommonFunction.dtRightMenu.Select(string.Format("authCode = '{0}'   ", secondItem.Name));
                            if (dr1 != null && dr1.Length > 0)
                            {
                                secondItem.IsEnable = true;
                                if (dr1[0]["authCode"].ToString().Contains("MARKETS"))
                                {
                                    string[] tmpArr = dr1[0]["authCode"].ToString().Split('-');
                                    if (tmpArr != null && tmpArr.Length == 3)
                                    {
                                        string tmpItemType = tmpArr[2];
                                        secondItem.Id = tmpItemType;
                                    }
                                }
                            }
                            else secondItem.IsEnable = false;
                        }
                    }




                }

            }

            // The MenuModel objects built above are returned with IsEnable and Id changed in
            // place.
            return menuList;
        }

    }
}
