/*
 * Defines a fixed table of sub-sectors as static `SubSector` instances. Each one carries a value
 * and display name, which are passed to the `Enumeration` base, plus an integer `Code` and the id
 * of the `Sector` it belongs to. The `Sector` property turns that id back into a `Sector` object
 * on every read by calling `FromValue<Sector>`. The two tables are therefore joined only by a
 * shared number, not by an object reference. Every entry in the table is built with the
 * four-argument constructor, so only an instance made with the parameterless constructor has no
 * sector. Read in declaration order, values and codes both rise, and entries are grouped in runs
 * by `SectorId` from 1 to 21.
 */
using PELDERIX.Library.Abstracts;

namespace PELDERIX.ClientServices.Web.Client.Enums;

public class SubSector : Enumeration
{
    /// <summary>
    /// Leaves `Code` at 0 and `SectorId` at null, so `Sector` on such an instance returns null
    /// instead of calling `FromValue`. No static entry in this class uses this constructor.
    /// </summary>
    public SubSector() { }

    /// <summary>
    /// `value` and `name` go to the `Enumeration` base constructor, which runs before `Code` and
    /// `SectorId` are set here. `sectorId` is a plain `int`, so any instance built this way always
    /// has a `SectorId` and a non-null path through the `Sector` getter. For example,
    /// `GROWING_OF_RICE` gets value 2, code 1120 and `SectorId` 1.
    /// </summary>
    public SubSector(int value, string name, int code, int sectorId) : base(value, name)
    {
        Code = code;
        SectorId = sectorId;
    }

    /// <summary>
    /// Stored as an `int`, so the codes differ in digit count. Sector 1 and 2 entries such as 1110
    /// or 9900 have four digits, while later ones such as 10110 have five. Comparing codes as text
    /// would misorder them: "10110" sorts before "5101" even though 10110 is larger. The setter is
    /// private, so the value is fixed once the constructor returns.
    /// </summary>
    public int Code { get; private set; }

    /// <summary>
    /// Nullable only so that the parameterless constructor can leave it empty. The four-argument
    /// constructor always stores a number here, and the `Sector` getter depends on this to choose
    /// between returning null and doing a lookup.
    /// </summary>
    public int? SectorId { get; private set; }

    /// <summary>
    /// Not cached: each read repeats the null check and the `FromValue&lt;Sector&gt;` call. For
    /// example, reading `DEEP_COAL_MINES.Sector` finds `SectorId` 2 with `HasValue` true and
    /// returns `FromValue&lt;Sector&gt;(2)`. What comes back for an id with no matching `Sector` is
    /// decided by the base class, not here.
    /// </summary>
    public Sector Sector
    {
        get
        {
            // This branch is reached only by instances from the parameterless constructor. It
            // keeps the getter from reading `.Value` on an empty nullable, which would throw
            // `InvalidOperationException`.
            if (!SectorId.HasValue)
            {
                return null;
            }

            // Reading `.Value` is safe here because the check above has already returned for the
            // empty case.
            return FromValue<Sector>(SectorId.Value);
        }
    }

    /// <summary>
    /// The first `SectorId` 1 run begins here. Its values go from 1 to 40 and its codes from 1110
    /// to 3220, all four digits long.
    /// </summary>
    public static readonly SubSector GROWING_OF_CEREALS_EXCEPT_RICE_LEGUMINOUS_CROPS_AND_OIL_SEEDS = new SubSector(1, "Growing of cereals (except rice) leguminous crops and oil seeds", 1110, 1);

    public static readonly SubSector GROWING_OF_RICE = new SubSector(2, "Growing of rice", 1120, 1);

    public static readonly SubSector GROWING_OF_VEGETABLES_AND_MELONS_ROOTS_AND_TUBERS = new SubSector(3, "Growing of vegetables and melons roots and tubers", 1130, 1);

    public static readonly SubSector GROWING_OF_SUGAR_CANE = new SubSector(4, "Growing of sugar cane", 1140, 1);

    public static readonly SubSector GROWING_OF_TOBACCO = new SubSector(5, "Growing of tobacco", 1150, 1);

    public static readonly SubSector GROWING_OF_FIBRE_CROPS = new SubSector(6, "Growing of fibre crops", 1160, 1);

    public static readonly SubSector GROWING_OF_OTHER_NON_PERENNIAL_CROPS = new SubSector(7, "Growing of other non-perennial crops", 1190, 1);

    public static readonly SubSector GROWING_OF_GRAPES = new SubSector(8, "Growing of grapes", 1210, 1);

    public static readonly SubSector GROWING_OF_TROPICAL_AND_SUBTROPICAL_FRUITS = new SubSector(9, "Growing of tropical and subtropical fruits", 1220, 1);

    public static readonly SubSector GROWING_OF_CITRUS_FRUITS = new SubSector(10, "Growing of citrus fruits", 1230, 1);

    public static readonly SubSector GROWING_OF_POME_FRUITS_AND_STONE_FRUITS = new SubSector(11, "Growing of pome fruits and stone fruits", 1240, 1);

    public static readonly SubSector GROWING_OF_OTHER_TREE_AND_BUSH_FRUITS_AND_NUTS = new SubSector(12, "Growing of other tree and bush fruits and nuts", 1250, 1);

    public static readonly SubSector GROWING_OF_OLEAGINOUS_FRUITS = new SubSector(13, "Growing of oleaginous fruits", 1260, 1);

    public static readonly SubSector GROWING_OF_BEVERAGE_CROPS = new SubSector(14, "Growing of beverage crops", 1270, 1);

    public static readonly SubSector GROWING_OF_SPICES_AROMATIC_DRUG_AND_PHARMACEUTICAL_CROPS = new SubSector(15, "Growing of spices aromatic drug and pharmaceutical crops", 1280, 1);

    public static readonly SubSector GROWING_OF_OTHER_PERENNIAL_CROPS = new SubSector(16, "Growing of other perennial crops", 1290, 1);

    public static readonly SubSector PLANT_PROPAGATION = new SubSector(17, "Plant propagation", 1300, 1);

    public static readonly SubSector RAISING_OF_DAIRY_CATTLE = new SubSector(18, "Raising of dairy cattle", 1410, 1);

    public static readonly SubSector RAISING_OF_OTHER_CATTLE_AND_BUFFALOES = new SubSector(19, "Raising of other cattle and buffaloes", 1420, 1);

    public static readonly SubSector RAISING_OF_HORSES_AND_OTHER_EQUINES = new SubSector(20, "Raising of horses and other equines", 1430, 1);

    public static readonly SubSector RAISING_OF_CAMELS_AND_CAMELIDS = new SubSector(21, "Raising of camels and camelids", 1440, 1);

    public static readonly SubSector RAISING_OF_SHEEP_AND_GOATS = new SubSector(22, "Raising of sheep and goats", 1450, 1);

    public static readonly SubSector RAISING_OF_SWINE_PIGS = new SubSector(23, "Raising of swine/pigs", 1460, 1);

    public static readonly SubSector RAISING_OF_POULTRY = new SubSector(24, "Raising of poultry", 1470, 1);

    public static readonly SubSector RAISING_OF_OTHER_ANIMALS = new SubSector(25, "Raising of other animals", 1490, 1);

    public static readonly SubSector MIXED_FARMING = new SubSector(26, "Mixed farming", 1500, 1);

    public static readonly SubSector SUPPORT_ACTIVITIES_FOR_CROP_PRODUCTION = new SubSector(27, "Support activities for crop production", 1610, 1);

    /// <summary>
    /// Codes 1621 and 1629 sit next to each other with the same first three digits. They are
    /// distinct entries with their own values 28 and 29, so code uniqueness in this run depends on
    /// the last digit.
    /// </summary>
    public static readonly SubSector FARM_ANIMAL_BOARDING_AND_CARE = new SubSector(28, "Farm animal boarding and care", 1621, 1);

    /// <summary>
    /// The display name keeps parentheses and the closing "n.e.c." abbreviation, but the field name
    /// drops both. A `Name` string therefore cannot be turned into a field name by changing case
    /// and swapping spaces for underscores.
    /// </summary>
    public static readonly SubSector SUPPORT_ACTIVITIES_FOR_ANIMAL_PRODUCTION_OTHER_THAN_FARM_ANIMAL_BOARDING_AND_CARE_N_E_C =
        new SubSector(29, "Support activities for animal production (other than farm animal boarding and care) n.e.c.", 1629, 1);

    public static readonly SubSector POST_HARVEST_CROP_ACTIVITIES = new SubSector(30, "Post-harvest crop activities", 1630, 1);

    public static readonly SubSector SEED_PROCESSING_FOR_PROPAGATION = new SubSector(31, "Seed processing for propagation", 1640, 1);

    public static readonly SubSector HUNTING_TRAPPING_AND_RELATED_SERVICE_ACTIVITIES = new SubSector(32, "Hunting trapping and related service activities", 1700, 1);

    public static readonly SubSector SILVICULTURE_AND_OTHER_FORESTRY_ACTIVITIES = new SubSector(33, "Silviculture and other forestry activities", 2100, 1);

    public static readonly SubSector LOGGING = new SubSector(34, "Logging", 2200, 1);

    public static readonly SubSector GATHERING_OF_WILD_GROWING_NON_WOOD_PRODUCTS = new SubSector(35, "Gathering of wild growing non-wood products", 2300, 1);

    public static readonly SubSector SUPPORT_SERVICES_TO_FORESTRY = new SubSector(36, "Support services to forestry", 2400, 1);

    /// <summary>
    /// The last four entries of the `SectorId` 1 run have codes 3110 to 3220. The next entry,
    /// `DEEP_COAL_MINES`, moves to sector 2 and code 5101.
    /// </summary>
    public static readonly SubSector MARINE_FISHING = new SubSector(37, "Marine fishing", 3110, 1);

    public static readonly SubSector FRESHWATER_FISHING = new SubSector(38, "Freshwater fishing", 3120, 1);

    public static readonly SubSector MARINE_AQUACULTURE = new SubSector(39, "Marine aquaculture", 3210, 1);

    public static readonly SubSector FRESHWATER_AQUACULTURE = new SubSector(40, "Freshwater aquaculture", 3220, 1);

    /// <summary>
    /// Value 41 is skipped: the previous entry is 40 and this one is 42. From here on, each change
    /// of `SectorId` comes with exactly one unused value between the runs. The `SectorId` 2 run
    /// covers values 42 to 57 and codes 5101 to 9900.
    /// </summary>
    public static readonly SubSector DEEP_COAL_MINES = new SubSector(42, "Deep coal mines", 5101, 2);

    public static readonly SubSector OPEN_CAST_COAL_WORKING = new SubSector(43, "Open cast coal working", 5102, 2);

    public static readonly SubSector MINING_OF_LIGNITE = new SubSector(44, "Mining of lignite", 5200, 2);

    public static readonly SubSector EXTRACTION_OF_CRUDE_PETROLEUM = new SubSector(45, "Extraction of crude petroleum", 6100, 2);

    public static readonly SubSector EXTRACTION_OF_NATURAL_GAS = new SubSector(46, "Extraction of natural gas", 6200, 2);

    public static readonly SubSector MINING_OF_IRON_ORES = new SubSector(47, "Mining of iron ores", 7100, 2);

    public static readonly SubSector MINING_OF_URANIUM_AND_THORIUM_ORES = new SubSector(48, "Mining of uranium and thorium ores", 7210, 2);

    public static readonly SubSector MINING_OF_OTHER_NON_FERROUS_METAL_ORES = new SubSector(49, "Mining of other non-ferrous metal ores", 7290, 2);

    public static readonly SubSector QUARRYING_OF_ORNAMENTAL_AND_BUILDING_STONE_LIMESTONE_GYPSUM_CHALK_AND_SLATE =
        new SubSector(50, "Quarrying of ornamental and building stone limestone gypsum chalk and slate", 8110, 2);

    /// <summary>
    /// The display name contains a semicolon, which the field name turns into a plain underscore.
    /// Any code matching names to fields needs to account for this punctuation.
    /// </summary>
    public static readonly SubSector OPERATION_OF_GRAVEL_AND_SAND_PITS_MINING_OF_CLAYS_AND_KAOLIN = new SubSector(51, "Operation of gravel and sand pits; mining of clays and kaolin", 8120, 2);

    public static readonly SubSector MINING_OF_CHEMICAL_AND_FERTILIZER_MINERALS = new SubSector(52, "Mining of chemical and fertilizer minerals", 8910, 2);

    public static readonly SubSector EXTRACTION_OF_PEAT = new SubSector(53, "Extraction of peat", 8920, 2);

    public static readonly SubSector EXTRACTION_OF_SALT = new SubSector(54, "Extraction of salt", 8930, 2);

    public static readonly SubSector OTHER_MINING_AND_QUARRYING_N_E_C = new SubSector(55, "Other mining and quarrying n.e.c.", 8990, 2);

    public static readonly SubSector SUPPORT_ACTIVITIES_FOR_PETROLEUM_AND_NATURAL_GAS_MINING = new SubSector(56, "Support activities for petroleum and natural gas mining", 9100, 2);

    /// <summary>
    /// This is the last entry with `SectorId` 2. Its code, 9900, is the largest four-digit code in
    /// the table.
    /// </summary>
    public static readonly SubSector SUPPORT_ACTIVITIES_FOR_OTHER_MINING_AND_QUARRYING = new SubSector(57, "Support activities for other mining and quarrying", 9900, 2);

    /// <summary>
    /// Value 58 is skipped at the change from sector 2 to sector 3. The `SectorId` 3 run is the
    /// longest here, with values 59 to 317 and codes 10110 to 33200. It is also the first run whose
    /// codes all have five digits.
    /// </summary>
    public static readonly SubSector PROCESSING_AND_PRESERVING_OF_MEAT = new SubSector(59, "Processing and preserving of meat", 10110, 3);

    public static readonly SubSector PROCESSING_AND_PRESERVING_OF_POULTRY_MEAT = new SubSector(60, "Processing and preserving of poultry meat", 10120, 3);

    public static readonly SubSector PRODUCTION_OF_MEAT_AND_POULTRY_MEAT_PRODUCTS = new SubSector(61, "Production of meat and poultry meat products", 10130, 3);

    public static readonly SubSector PROCESSING_AND_PRESERVING_OF_FISH_CRUSTACEANS_AND_MOLLUSCS =
        new SubSector(62, "Processing and preserving of fish crustaceans and molluscs", 10200, 3);

    public static readonly SubSector PROCESSING_AND_PRESERVING_OF_POTATOES = new SubSector(63, "Processing and preserving of potatoes", 10310, 3);

    public static readonly SubSector MANUFACTURE_OF_FRUIT_AND_VEGETABLE_JUICE = new SubSector(64, "Manufacture of fruit and vegetable juice", 10320, 3);

    public static readonly SubSector OTHER_PROCESSING_AND_PRESERVING_OF_FRUIT_AND_VEGETABLES =
        new SubSector(65, "Other processing and preserving of fruit and vegetables", 10390, 3);

    public static readonly SubSector MANUFACTURE_OF_OILS_AND_FATS = new SubSector(66, "Manufacture of oils and fats", 10410, 3);

    public static readonly SubSector MANUFACTURE_OF_MARGARINE_AND_SIMILAR_EDIBLE_FATS =
        new SubSector(67, "Manufacture of margarine and similar edible fats", 10420, 3);

    /// <summary>
    /// Codes 10511, 10512 and 10519 are adjacent but not consecutive. Codes in this table are not
    /// dense, so code + 1 is not guaranteed to be another entry.
    /// </summary>
    public static readonly SubSector LIQUID_MILK_AND_CREAM_PRODUCTION = new SubSector(68, "Liquid milk and cream production", 10511, 3);

    public static readonly SubSector BUTTER_AND_CHEESE_PRODUCTION = new SubSector(69, "Butter and cheese production", 10512, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_MILK_PRODUCTS = new SubSector(70, "Manufacture of other milk products", 10519, 3);

    public static readonly SubSector MANUFACTURE_OF_ICE_CREAM = new SubSector(71, "Manufacture of ice cream", 10520, 3);

    public static readonly SubSector GRAIN_MILLING = new SubSector(72, "Grain milling", 10611, 3);

    public static readonly SubSector MANUFACTURE_OF_BREAKFAST_CEREALS_AND_CEREALS_BASED_FOOD = new SubSector(73, "Manufacture of breakfast cereals and cereals-based food", 10612, 3);

    public static readonly SubSector MANUFACTURE_OF_STARCHES_AND_STARCH_PRODUCTS = new SubSector(74, "Manufacture of starches and starch products", 10620, 3);

    public static readonly SubSector MANUFACTURE_OF_BREAD_MANUFACTURE_OF_FRESH_PASTRY_GOODS_AND_CAKES =
        new SubSector(75, "Manufacture of bread; manufacture of fresh pastry goods and cakes", 10710, 3);

    public static readonly SubSector MANUFACTURE_OF_RUSKS_AND_BISCUITS_MANUFACTURE_OF_PRESERVED_PASTRY_GOODS_AND_CAKES =
        new SubSector(76, "Manufacture of rusks and biscuits; manufacture of preserved pastry goods and cakes", 10720, 3);

    public static readonly SubSector MANUFACTURE_OF_MACARONI_NOODLES_COUSCOUS_AND_SIMILAR_FARINACEOUS_PRODUCTS =
        new SubSector(77, "Manufacture of macaroni noodles couscous and similar farinaceous products", 10730, 3);

    public static readonly SubSector MANUFACTURE_OF_SUGAR = new SubSector(78, "Manufacture of sugar", 10810, 3);

    public static readonly SubSector MANUFACTURE_OF_COCOA_AND_CHOCOLATE_CONFECTIONERY = new SubSector(79, "Manufacture of cocoa and chocolate confectionery", 10821, 3);

    public static readonly SubSector MANUFACTURE_OF_SUGAR_CONFECTIONERY = new SubSector(80, "Manufacture of sugar confectionery", 10822, 3);

    public static readonly SubSector TEA_PROCESSING = new SubSector(81, "Tea processing", 10831, 3);

    public static readonly SubSector PRODUCTION_OF_COFFEE_AND_COFFEE_SUBSTITUTES = new SubSector(82, "Production of coffee and coffee substitutes", 10832, 3);

    public static readonly SubSector MANUFACTURE_OF_CONDIMENTS_AND_SEASONINGS = new SubSector(83, "Manufacture of condiments and seasonings", 10840, 3);

    public static readonly SubSector MANUFACTURE_OF_PREPARED_MEALS_AND_DISHES = new SubSector(84, "Manufacture of prepared meals and dishes", 10850, 3);

    public static readonly SubSector MANUFACTURE_OF_HOMOGENIZED_FOOD_PREPARATIONS_AND_DIETETIC_FOOD =
        new SubSector(85, "Manufacture of homogenized food preparations and dietetic food", 10860, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_FOOD_PRODUCTS_N_E_C = new SubSector(86, "Manufacture of other food products n.e.c.", 10890, 3);

    public static readonly SubSector MANUFACTURE_OF_PREPARED_FEEDS_FOR_FARM_ANIMALS = new SubSector(87, "Manufacture of prepared feeds for farm animals", 10910, 3);

    public static readonly SubSector MANUFACTURE_OF_PREPARED_PET_FOODS = new SubSector(88, "Manufacture of prepared pet foods", 10920, 3);

    public static readonly SubSector DISTILLING_RECTIFYING_AND_BLENDING_OF_SPIRITS = new SubSector(89, "Distilling rectifying and blending of spirits", 11010, 3);

    public static readonly SubSector MANUFACTURE_OF_WINE_FROM_GRAPE = new SubSector(90, "Manufacture of wine from grape", 11020, 3);

    public static readonly SubSector MANUFACTURE_OF_CIDER_AND_OTHER_FRUIT_WINES = new SubSector(91, "Manufacture of cider and other fruit wines", 11030, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_NON_DISTILLED_FERMENTED_BEVERAGES =
        new SubSector(92, "Manufacture of other non-distilled fermented beverages", 11040, 3);

    public static readonly SubSector MANUFACTURE_OF_BEER = new SubSector(93, "Manufacture of beer", 11050, 3);

    public static readonly SubSector MANUFACTURE_OF_MALT = new SubSector(94, "Manufacture of malt", 11060, 3);

    public static readonly SubSector MANUFACTURE_OF_SOFT_DRINKS_PRODUCTION_OF_MINERAL_WATERS_AND_OTHER_BOTTLED_WATERS =
        new SubSector(95, "Manufacture of soft drinks; production of mineral waters and other bottled waters", 11070, 3);

    /// <summary>
    /// Code 12000 stands alone between 11070 and 13100. Nothing in the class requires codes to
    /// follow a fixed step, only that they increase down the list.
    /// </summary>
    public static readonly SubSector MANUFACTURE_OF_TOBACCO_PRODUCTS = new SubSector(96, "Manufacture of tobacco products", 12000, 3);

    public static readonly SubSector PREPARATION_AND_SPINNING_OF_TEXTILE_FIBRES = new SubSector(97, "Preparation and spinning of textile fibres", 13100, 3);

    public static readonly SubSector WEAVING_OF_TEXTILES = new SubSector(98, "Weaving of textiles", 13200, 3);

    public static readonly SubSector FINISHING_OF_TEXTILES = new SubSector(99, "Finishing of textiles", 13300, 3);

    public static readonly SubSector MANUFACTURE_OF_KNITTED_AND_CROCHETED_FABRICS = new SubSector(100, "Manufacture of knitted and crocheted fabrics", 13910, 3);

    public static readonly SubSector MANUFACTURE_OF_SOFT_FURNISHINGS = new SubSector(101, "Manufacture of soft furnishings", 13921, 3);

    /// <summary>
    /// This display name starts in lower case, unlike most others. `Name` strings are used exactly
    /// as written, so a case-sensitive comparison on them has to match this spelling.
    /// </summary>
    public static readonly SubSector MANUFACTURE_OF_CANVAS_GOODS_SACKS_ETC = new SubSector(102, "manufacture of canvas goods sacks etc.", 13922, 3);

    public static readonly SubSector MANUFACTURE_OF_HOUSEHOLD_TEXTILES = new SubSector(103, "manufacture of household textiles", 13923, 3);

    public static readonly SubSector MANUFACTURE_OF_WOVEN_OR_TUFTED_CARPETS_AND_RUGS = new SubSector(104, "Manufacture of woven or tufted carpets and rugs", 13931, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_CARPETS_AND_RUGS = new SubSector(105, "Manufacture of other carpets and rugs", 13939, 3);

    public static readonly SubSector MANUFACTURE_OF_CORDAGE_ROPE_TWINE_AND_NETTING = new SubSector(106, "Manufacture of cordage rope twine and netting", 13940, 3);

    public static readonly SubSector MANUFACTURE_OF_NON_WOVENS_AND_ARTICLES_MADE_FROM_NON_WOVENS_EXCEPT_APPAREL =
        new SubSector(107, "Manufacture of non-wovens and articles made from non-wovens except apparel", 13950, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_TECHNICAL_AND_INDUSTRIAL_TEXTILES = new SubSector(108, "Manufacture of other technical and industrial textiles", 13960, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_TEXTILES_N_E_C = new SubSector(109, "Manufacture of other textiles n.e.c.", 13990, 3);

    public static readonly SubSector MANUFACTURE_OF_LEATHER_CLOTHES = new SubSector(110, "Manufacture of leather clothes", 14110, 3);

    public static readonly SubSector MANUFACTURE_OF_WORKWEAR = new SubSector(111, "Manufacture of workwear", 14120, 3);

    /// <summary>
    /// The display name contains an apostrophe ("men's"), but the field name reads `MENS`. This is
    /// another spot where `Name` and the field identifier differ by more than case and spacing.
    /// </summary>
    public static readonly SubSector MANUFACTURE_OF_OTHER_MENS_OUTERWEAR = new SubSector(112, "Manufacture of other men's outerwear", 14131, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_WOMENS_OUTERWEAR = new SubSector(113, "Manufacture of other women's outerwear", 14132, 3);

    public static readonly SubSector MANUFACTURE_OF_MENS_UNDERWEAR = new SubSector(114, "Manufacture of men's underwear", 14141, 3);

    public static readonly SubSector MANUFACTURE_OF_WOMENS_UNDERWEAR = new SubSector(115, "Manufacture of women's underwear", 14142, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_WEARING_APPAREL_AND_ACCESSORIES_N_E_C =
        new SubSector(116, "Manufacture of other wearing apparel and accessories n.e.c.", 14190, 3);

    public static readonly SubSector MANUFACTURE_OF_ARTICLES_OF_FUR = new SubSector(117, "Manufacture of articles of fur", 14200, 3);

    public static readonly SubSector MANUFACTURE_OF_KNITTED_AND_CROCHETED_HOSIERY = new SubSector(118, "Manufacture of knitted and crocheted hosiery", 14310, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_KNITTED_AND_CROCHETED_APPAREL =
        new SubSector(119, "Manufacture of other knitted and crocheted apparel", 14390, 3);

    public static readonly SubSector TANNING_AND_DRESSING_OF_LEATHER_DRESSING_AND_DYEING_OF_FUR =
        new SubSector(120, "Tanning and dressing of leather; dressing and dyeing of fur", 15110, 3);

    public static readonly SubSector MANUFACTURE_OF_LUGGAGE_HANDBAGS_AND_THE_LIKE_SADDLERY_AND_HARNESS =
        new SubSector(121, "Manufacture of luggage handbags and the like saddlery and harness", 15120, 3);

    public static readonly SubSector MANUFACTURE_OF_FOOTWEAR = new SubSector(122, "Manufacture of footwear", 15200, 3);

    public static readonly SubSector SAWMILLING_AND_PLANING_OF_WOOD = new SubSector(123, "Sawmilling and planing of wood", 16100, 3);

    public static readonly SubSector MANUFACTURE_OF_VENEER_SHEETS_AND_WOOD_BASED_PANELS = new SubSector(124, "Manufacture of veneer sheets and wood-based panels", 16210, 3);

    public static readonly SubSector MANUFACTURE_OF_ASSEMBLED_PARQUET_FLOORS = new SubSector(125, "Manufacture of assembled parquet floors", 16220, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_BUILDERS_CARPENTRY_AND_JOINERY = new SubSector(126, "Manufacture of other builders' carpentry and joinery", 16230, 3);

    public static readonly SubSector MANUFACTURE_OF_WOODEN_CONTAINERS = new SubSector(127, "Manufacture of wooden containers", 16240, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_PRODUCTS_OF_WOOD_MANUFACTURE_OF_ARTICLES_OF_CORK_STRAW_AND_PLAITING_MATERIALS =
        new SubSector(128, "Manufacture of other products of wood; manufacture of articles of cork straw and plaiting materials", 16290, 3);

    public static readonly SubSector MANUFACTURE_OF_PULP = new SubSector(129, "Manufacture of pulp", 17110, 3);

    public static readonly SubSector MANUFACTURE_OF_PAPER_AND_PAPERBOARD = new SubSector(130, "Manufacture of paper and paperboard", 17120, 3);

    public static readonly SubSector MANUFACTURE_OF_CORRUGATED_PAPER_AND_PAPERBOARD_SACKS_AND_BAGS =
        new SubSector(131, "Manufacture of corrugated paper and paperboard sacks and bags", 17211, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_PAPER_AND_PAPERBOARD_CONTAINERS = new SubSector(132, "Manufacture of other paper and paperboard containers", 17219, 3);

    public static readonly SubSector MANUFACTURE_OF_HOUSEHOLD_AND_SANITARY_GOODS_AND_OF_TOILET_REQUISITES =
        new SubSector(133, "Manufacture of household and sanitary goods and of toilet requisites", 17220, 3);

    public static readonly SubSector MANUFACTURE_OF_PAPER_STATIONERY = new SubSector(134, "Manufacture of paper stationery", 17230, 3);

    public static readonly SubSector MANUFACTURE_OF_WALLPAPER = new SubSector(135, "Manufacture of wallpaper", 17240, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_ARTICLES_OF_PAPER_AND_PAPERBOARD_N_E_C =
        new SubSector(136, "Manufacture of other articles of paper and paperboard n.e.c.", 17290, 3);

    public static readonly SubSector PRINTING_OF_NEWSPAPERS = new SubSector(137, "Printing of newspapers", 18110, 3);

    public static readonly SubSector MANUFACTURE_OF_PRINTED_LABELS = new SubSector(138, "Manufacture of printed labels", 18121, 3);

    public static readonly SubSector PRINTING_N_E_C = new SubSector(139, "Printing n.e.c.", 18129, 3);

    public static readonly SubSector PRE_PRESS_AND_PRE_MEDIA_SERVICES = new SubSector(140, "Pre-press and pre-media services", 18130, 3);

    public static readonly SubSector BINDING_AND_RELATED_SERVICES = new SubSector(141, "Binding and related services", 18140, 3);

    public static readonly SubSector REPRODUCTION_OF_SOUND_RECORDING = new SubSector(142, "Reproduction of sound recording", 18201, 3);

    public static readonly SubSector REPRODUCTION_OF_VIDEO_RECORDING = new SubSector(143, "Reproduction of video recording", 18202, 3);

    public static readonly SubSector REPRODUCTION_OF_COMPUTER_MEDIA = new SubSector(144, "Reproduction of computer media", 18203, 3);

    public static readonly SubSector MANUFACTURE_OF_COKE_OVEN_PRODUCTS = new SubSector(145, "Manufacture of coke oven products", 19100, 3);

    public static readonly SubSector MINERAL_OIL_REFINING = new SubSector(146, "Mineral oil refining", 19201, 3);

    public static readonly SubSector OTHER_TREATMENT_OF_PETROLEUM_PRODUCTS_EXCLUDING_PETROCHEMICALS_MANUFACTURE =
        new SubSector(147, "Other treatment of petroleum products (excluding petrochemicals manufacture)", 19209, 3);

    public static readonly SubSector MANUFACTURE_OF_INDUSTRIAL_GASES = new SubSector(148, "Manufacture of industrial gases", 20110, 3);

    public static readonly SubSector MANUFACTURE_OF_DYES_AND_PIGMENTS = new SubSector(149, "Manufacture of dyes and pigments", 20120, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_INORGANIC_BASIC_CHEMICALS = new SubSector(150, "Manufacture of other inorganic basic chemicals", 20130, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_ORGANIC_BASIC_CHEMICALS = new SubSector(151, "Manufacture of other organic basic chemicals", 20140, 3);

    public static readonly SubSector MANUFACTURE_OF_FERTILIZERS_AND_NITROGEN_COMPOUNDS = new SubSector(152, "Manufacture of fertilizers and nitrogen compounds", 20150, 3);

    public static readonly SubSector MANUFACTURE_OF_PLASTICS_IN_PRIMARY_FORMS = new SubSector(153, "Manufacture of plastics in primary forms", 20160, 3);

    public static readonly SubSector MANUFACTURE_OF_SYNTHETIC_RUBBER_IN_PRIMARY_FORMS =
        new SubSector(154, "Manufacture of synthetic rubber in primary forms", 20170, 3);

    public static readonly SubSector MANUFACTURE_OF_PESTICIDES_AND_OTHER_AGROCHEMICAL_PRODUCTS =
        new SubSector(155, "Manufacture of pesticides and other agrochemical products", 20200, 3);

    public static readonly SubSector MANUFACTURE_OF_PAINTS_VARNISHES_AND_SIMILAR_COATINGS_MASTICS_AND_SEALANTS =
        new SubSector(156, "Manufacture of paints varnishes and similar coatings mastics and sealants", 20301, 3);

    public static readonly SubSector MANUFACTURE_OF_PRINTING_INK = new SubSector(157, "Manufacture of printing ink", 20302, 3);

    public static readonly SubSector MANUFACTURE_OF_SOAP_AND_DETERGENTS = new SubSector(158, "Manufacture of soap and detergents", 20411, 3);

    public static readonly SubSector MANUFACTURE_OF_CLEANING_AND_POLISHING_PREPARATIONS = new SubSector(159, "Manufacture of cleaning and polishing preparations", 20412, 3);

    public static readonly SubSector MANUFACTURE_OF_PERFUMES_AND_TOILET_PREPARATIONS = new SubSector(160, "Manufacture of perfumes and toilet preparations", 20420, 3);

    public static readonly SubSector MANUFACTURE_OF_EXPLOSIVES = new SubSector(161, "Manufacture of explosives", 20510, 3);

    public static readonly SubSector MANUFACTURE_OF_GLUES = new SubSector(162, "Manufacture of glues", 20520, 3);

    public static readonly SubSector MANUFACTURE_OF_ESSENTIAL_OILS = new SubSector(163, "Manufacture of essential oils", 20530, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_CHEMICAL_PRODUCTS_N_E_C = new SubSector(164, "Manufacture of other chemical products n.e.c.", 20590, 3);

    public static readonly SubSector MANUFACTURE_OF_MAN_MADE_FIBRES = new SubSector(165, "Manufacture of man-made fibres", 20600, 3);

    public static readonly SubSector MANUFACTURE_OF_BASIC_PHARMACEUTICAL_PRODUCTS = new SubSector(166, "Manufacture of basic pharmaceutical products", 21100, 3);

    public static readonly SubSector MANUFACTURE_OF_PHARMACEUTICAL_PREPARATIONS = new SubSector(167, "Manufacture of pharmaceutical preparations", 21200, 3);

    public static readonly SubSector MANUFACTURE_OF_RUBBER_TYRES_AND_TUBES_RETREADING_AND_REBUILDING_OF_RUBBER_TYRES =
        new SubSector(168, "Manufacture of rubber tyres and tubes; retreading and rebuilding of rubber tyres", 22110, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_RUBBER_PRODUCTS = new SubSector(169, "Manufacture of other rubber products", 22190, 3);

    public static readonly SubSector MANUFACTURE_OF_PLASTIC_PLATES_SHEETS_TUBES_AND_PROFILES =
        new SubSector(170, "Manufacture of plastic plates sheets tubes and profiles", 22210, 3);

    public static readonly SubSector MANUFACTURE_OF_PLASTIC_PACKING_GOODS = new SubSector(171, "Manufacture of plastic packing goods", 22220, 3);

    /// <summary>
    /// This is the longest field name and display name in the table. The `Name` string uses
    /// "&amp;", apostrophes and parentheses that the identifier spells out or drops. Code that
    /// builds identifiers from names would not rebuild this field's name.
    /// </summary>
    public static readonly SubSector MANUFACTURE_OF_BUILDERS_WARE_OF_PLASTIC = new SubSector(172, "Manufacture of builders ware of plastic", 22230, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_PLASTIC_PRODUCTS = new SubSector(173, "Manufacture of other plastic products", 22290, 3);

    public static readonly SubSector MANUFACTURE_OF_FLAT_GLASS = new SubSector(174, "Manufacture of flat glass", 23110, 3);

    public static readonly SubSector SHAPING_AND_PROCESSING_OF_FLAT_GLASS = new SubSector(175, "Shaping and processing of flat glass", 23120, 3);

    public static readonly SubSector MANUFACTURE_OF_HOLLOW_GLASS = new SubSector(176, "Manufacture of hollow glass", 23130, 3);

    public static readonly SubSector MANUFACTURE_OF_GLASS_FIBRES = new SubSector(177, "Manufacture of glass fibres", 23140, 3);

    public static readonly SubSector MANUFACTURE_AND_PROCESSING_OF_OTHER_GLASS_INCLUDING_TECHNICAL_GLASSWARE =
        new SubSector(178, "Manufacture and processing of other glass including technical glassware", 23190, 3);

    public static readonly SubSector MANUFACTURE_OF_REFRACTORY_PRODUCTS = new SubSector(179, "Manufacture of refractory products", 23200, 3);

    public static readonly SubSector MANUFACTURE_OF_CERAMIC_TILES_AND_FLAGS = new SubSector(180, "Manufacture of ceramic tiles and flags", 23310, 3);

    public static readonly SubSector MANUFACTURE_OF_BRICKS_TILES_AND_CONSTRUCTION_PRODUCTS_IN_BAKED_CLAY =
        new SubSector(181, "Manufacture of bricks tiles and construction products in baked clay", 23320, 3);

    public static readonly SubSector MANUFACTURE_OF_CERAMIC_HOUSEHOLD_AND_ORNAMENTAL_ARTICLES =
        new SubSector(182, "Manufacture of ceramic household and ornamental articles", 23410, 3);

    public static readonly SubSector MANUFACTURE_OF_CERAMIC_SANITARY_FIXTURES = new SubSector(183, "Manufacture of ceramic sanitary fixtures", 23420, 3);

    public static readonly SubSector MANUFACTURE_OF_CERAMIC_INSULATORS_AND_INSULATING_FITTINGS =
        new SubSector(184, "Manufacture of ceramic insulators and insulating fittings", 23430, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_TECHNICAL_CERAMIC_PRODUCTS = new SubSector(185, "Manufacture of other technical ceramic products", 23440, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_CERAMIC_PRODUCTS_N_E_C = new SubSector(186, "Manufacture of other ceramic products n.e.c.", 23490, 3);

    public static readonly SubSector MANUFACTURE_OF_CEMENT = new SubSector(187, "Manufacture of cement", 23510, 3);

    public static readonly SubSector MANUFACTURE_OF_LIME_AND_PLASTER = new SubSector(188, "Manufacture of lime and plaster", 23520, 3);

    public static readonly SubSector MANUFACTURE_OF_CONCRETE_PRODUCTS_FOR_CONSTRUCTION_PURPOSES =
        new SubSector(189, "Manufacture of concrete products for construction purposes", 23610, 3);

    public static readonly SubSector MANUFACTURE_OF_PLASTER_PRODUCTS_FOR_CONSTRUCTION_PURPOSES =
        new SubSector(190, "Manufacture of plaster products for construction purposes", 23620, 3);

    public static readonly SubSector MANUFACTURE_OF_READY_MIXED_CONCRETE = new SubSector(191, "Manufacture of ready-mixed concrete", 23630, 3);

    public static readonly SubSector MANUFACTURE_OF_MORTARS = new SubSector(192, "Manufacture of mortars", 23640, 3);

    public static readonly SubSector MANUFACTURE_OF_FIBRE_CEMENT = new SubSector(193, "Manufacture of fibre cement", 23650, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_ARTICLES_OF_CONCRETE_PLASTER_AND_CEMENT =
        new SubSector(194, "Manufacture of other articles of concrete plaster and cement", 23690, 3);

    public static readonly SubSector CUTTING_SHAPING_AND_FINISHING_OF_STONE = new SubSector(195, "Cutting shaping and finishing of stone", 23700, 3);

    public static readonly SubSector PRODUCTION_OF_ABRASIVE_PRODUCTS = new SubSector(196, "Production of abrasive products", 23910, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_NON_METALLIC_MINERAL_PRODUCTS_N_E_C =
        new SubSector(197, "Manufacture of other non-metallic mineral products n.e.c.", 23990, 3);

    public static readonly SubSector MANUFACTURE_OF_BASIC_IRON_AND_STEEL_AND_OF_FERRO_ALLOYS = new SubSector(198, "Manufacture of basic iron and steel and of ferro-alloys", 24100, 3);

    public static readonly SubSector MANUFACTURE_OF_TUBES_PIPES_HOLLOW_PROFILES_AND_RELATED_FITTINGS_OF_STEEL =
        new SubSector(199, "Manufacture of tubes pipes hollow profiles and related fittings of steel", 24200, 3);

    public static readonly SubSector COLD_DRAWING_OF_BARS = new SubSector(200, "Cold drawing of bars", 24310, 3);

    public static readonly SubSector COLD_ROLLING_OF_NARROW_STRIP = new SubSector(201, "Cold rolling of narrow strip", 24320, 3);

    public static readonly SubSector COLD_FORMING_OR_FOLDING = new SubSector(202, "Cold forming or folding", 24330, 3);

    public static readonly SubSector COLD_DRAWING_OF_WIRE = new SubSector(203, "Cold drawing of wire", 24340, 3);

    public static readonly SubSector PRECIOUS_METALS_PRODUCTION = new SubSector(204, "Precious metals production", 24410, 3);

    public static readonly SubSector ALUMINIUM_PRODUCTION = new SubSector(205, "Aluminium production", 24420, 3);

    public static readonly SubSector LEAD_ZINC_AND_TIN_PRODUCTION = new SubSector(206, "Lead zinc and tin production", 24430, 3);

    public static readonly SubSector COPPER_PRODUCTION = new SubSector(207, "Copper production", 24440, 3);

    public static readonly SubSector OTHER_NON_FERROUS_METAL_PRODUCTION = new SubSector(208, "Other non-ferrous metal production", 24450, 3);

    public static readonly SubSector PROCESSING_OF_NUCLEAR_FUEL = new SubSector(209, "Processing of nuclear fuel", 24460, 3);

    public static readonly SubSector CASTING_OF_IRON = new SubSector(210, "Casting of iron", 24510, 3);

    public static readonly SubSector CASTING_OF_STEEL = new SubSector(211, "Casting of steel", 24520, 3);

    public static readonly SubSector CASTING_OF_LIGHT_METALS = new SubSector(212, "Casting of light metals", 24530, 3);

    public static readonly SubSector CASTING_OF_OTHER_NON_FERROUS_METALS = new SubSector(213, "Casting of other non-ferrous metals", 24540, 3);

    public static readonly SubSector MANUFACTURE_OF_METAL_STRUCTURES_AND_PARTS_OF_STRUCTURES = new SubSector(214, "Manufacture of metal structures and parts of structures", 25110, 3);

    public static readonly SubSector MANUFACTURE_OF_DOORS_AND_WINDOWS_OF_METAL = new SubSector(215, "Manufacture of doors and windows of metal", 25120, 3);

    public static readonly SubSector MANUFACTURE_OF_CENTRAL_HEATING_RADIATORS_AND_BOILERS =
        new SubSector(216, "Manufacture of central heating radiators and boilers", 25210, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_TANKS_RESERVOIRS_AND_CONTAINERS_OF_METAL =
        new SubSector(217, "Manufacture of other tanks reservoirs and containers of metal", 25290, 3);

    public static readonly SubSector MANUFACTURE_OF_STEAM_GENERATORS_EXCEPT_CENTRAL_HEATING_HOT_WATER_BOILERS =
        new SubSector(218, "Manufacture of steam generators except central heating hot water boilers", 25300, 3);

    public static readonly SubSector MANUFACTURE_OF_WEAPONS_AND_AMMUNITION = new SubSector(219, "Manufacture of weapons and ammunition", 25400, 3);

    public static readonly SubSector FORGING_PRESSING_STAMPING_AND_ROLL_FORMING_OF_METAL_POWDER_METALLURGY =
        new SubSector(220, "Forging pressing stamping and roll-forming of metal; powder metallurgy", 25500, 3);

    public static readonly SubSector TREATMENT_AND_COATING_OF_METALS = new SubSector(221, "Treatment and coating of metals", 25610, 3);

    public static readonly SubSector MACHINING = new SubSector(222, "Machining", 25620, 3);

    public static readonly SubSector MANUFACTURE_OF_CUTLERY = new SubSector(223, "Manufacture of cutlery", 25710, 3);

    public static readonly SubSector MANUFACTURE_OF_LOCKS_AND_HINGES = new SubSector(224, "Manufacture of locks and hinges", 25720, 3);

    public static readonly SubSector MANUFACTURE_OF_TOOLS = new SubSector(225, "Manufacture of tools", 25730, 3);

    public static readonly SubSector MANUFACTURE_OF_STEEL_DRUMS_AND_SIMILAR_CONTAINERS = new SubSector(226, "Manufacture of steel drums and similar containers", 25910, 3);

    public static readonly SubSector MANUFACTURE_OF_LIGHT_METAL_PACKAGING = new SubSector(227, "Manufacture of light metal packaging", 25920, 3);

    public static readonly SubSector MANUFACTURE_OF_WIRE_PRODUCTS_CHAIN_AND_SPRINGS = new SubSector(228, "Manufacture of wire products chain and springs", 25930, 3);

    public static readonly SubSector MANUFACTURE_OF_FASTENERS_AND_SCREW_MACHINE_PRODUCTS = new SubSector(229, "Manufacture of fasteners and screw machine products", 25940, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_FABRICATED_METAL_PRODUCTS_N_E_C =
        new SubSector(230, "Manufacture of other fabricated metal products n.e.c.", 25990, 3);

    public static readonly SubSector MANUFACTURE_OF_ELECTRONIC_COMPONENTS = new SubSector(231, "Manufacture of electronic components", 26110, 3);

    public static readonly SubSector MANUFACTURE_OF_LOADED_ELECTRONIC_BOARDS = new SubSector(232, "Manufacture of loaded electronic boards", 26120, 3);

    public static readonly SubSector MANUFACTURE_OF_COMPUTERS_AND_PERIPHERAL_EQUIPMENT = new SubSector(233, "Manufacture of computers and peripheral equipment", 26200, 3);

    public static readonly SubSector MANUFACTURE_OF_TELEGRAPH_AND_TELEPHONE_APPARATUS_AND_EQUIPMENT =
        new SubSector(234, "Manufacture of telegraph and telephone apparatus and equipment", 26301, 3);

    /// <summary>
    /// Codes 26301 and 26309 are separate entries split by their last digit. This follows the same
    /// pattern as 1621 and 1629 in sector 1.
    /// </summary>
    public static readonly SubSector MANUFACTURE_OF_COMMUNICATION_EQUIPMENT_OTHER_THAN_TELEGRAPH_AND_TELEPHONE_APPARATUS_AND_EQUIPMENT =
        new SubSector(235, "Manufacture of communication equipment other than telegraph and telephone apparatus and equipment", 26309, 3);

    public static readonly SubSector MANUFACTURE_OF_CONSUMER_ELECTRONICS = new SubSector(236, "Manufacture of consumer electronics", 26400, 3);

    public static readonly SubSector MANUFACTURE_OF_ELECTRONIC_MEASURING_TESTING_ETC_EQUIPMENT_NOT_FOR_INDUSTRIAL_PROCESS_CONTROL =
        new SubSector(237, "Manufacture of electronic measuring testing etc. equipment not for industrial process control", 26511, 3);

    public static readonly SubSector MANUFACTURE_OF_ELECTRONIC_INDUSTRIAL_PROCESS_CONTROL_EQUIPMENT =
        new SubSector(238, "Manufacture of electronic industrial process control equipment", 26512, 3);

    public static readonly SubSector MANUFACTURE_OF_NON_ELECTRONIC_MEASURING_TESTING_ETC_EQUIPMENT_NOT_FOR_INDUSTRIAL_PROCESS_CONTROL =
        new SubSector(239, "Manufacture of non-electronic measuring testing etc. equipment not for industrial process control", 26513, 3);

    public static readonly SubSector MANUFACTURE_OF_NON_ELECTRONIC_INDUSTRIAL_PROCESS_CONTROL_EQUIPMENT =
        new SubSector(240, "Manufacture of non-electronic industrial process control equipment", 26514, 3);

    public static readonly SubSector MANUFACTURE_OF_WATCHES_AND_CLOCKS = new SubSector(241, "Manufacture of watches and clocks", 26520, 3);

    public static readonly SubSector MANUFACTURE_OF_IRRADIATION_ELECTROMEDICAL_AND_ELECTROTHERAPEUTIC_EQUIPMENT =
        new SubSector(242, "Manufacture of irradiation electromedical and electrotherapeutic equipment", 26600, 3);

    public static readonly SubSector MANUFACTURE_OF_OPTICAL_PRECISION_INSTRUMENTS = new SubSector(243, "Manufacture of optical precision instruments", 26701, 3);

    public static readonly SubSector MANUFACTURE_OF_PHOTOGRAPHIC_AND_CINEMATOGRAPHIC_EQUIPMENT =
        new SubSector(244, "Manufacture of photographic and cinematographic equipment", 26702, 3);

    public static readonly SubSector MANUFACTURE_OF_MAGNETIC_AND_OPTICAL_MEDIA = new SubSector(245, "Manufacture of magnetic and optical media", 26800, 3);

    public static readonly SubSector MANUFACTURE_OF_ELECTRIC_MOTORS_GENERATORS_AND_TRANSFORMERS =
        new SubSector(246, "Manufacture of electric motors generators and transformers", 27110, 3);

    public static readonly SubSector MANUFACTURE_OF_ELECTRICITY_DISTRIBUTION_AND_CONTROL_APPARATUS =
        new SubSector(247, "Manufacture of electricity distribution and control apparatus", 27120, 3);

    public static readonly SubSector MANUFACTURE_OF_BATTERIES_AND_ACCUMULATORS = new SubSector(248, "Manufacture of batteries and accumulators", 27200, 3);

    public static readonly SubSector MANUFACTURE_OF_FIBRE_OPTIC_CABLES = new SubSector(249, "Manufacture of fibre optic cables", 27310, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_ELECTRONIC_AND_ELECTRIC_WIRES_AND_CABLES =
        new SubSector(250, "Manufacture of other electronic and electric wires and cables", 27320, 3);

    public static readonly SubSector MANUFACTURE_OF_WIRING_DEVICES = new SubSector(251, "Manufacture of wiring devices", 27330, 3);

    public static readonly SubSector MANUFACTURE_OF_ELECTRIC_LIGHTING_EQUIPMENT = new SubSector(252, "Manufacture of electric lighting equipment", 27400, 3);

    public static readonly SubSector MANUFACTURE_OF_ELECTRIC_DOMESTIC_APPLIANCES = new SubSector(253, "Manufacture of electric domestic appliances", 27510, 3);

    public static readonly SubSector MANUFACTURE_OF_NON_ELECTRIC_DOMESTIC_APPLIANCES = new SubSector(254, "Manufacture of non-electric domestic appliances", 27520, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_ELECTRICAL_EQUIPMENT = new SubSector(255, "Manufacture of other electrical equipment", 27900, 3);

    public static readonly SubSector MANUFACTURE_OF_ENGINES_AND_TURBINES_EXCEPT_AIRCRAFT_VEHICLE_AND_CYCLE_ENGINES =
        new SubSector(256, "Manufacture of engines and turbines except aircraft vehicle and cycle engines", 28110, 3);

    public static readonly SubSector MANUFACTURE_OF_FLUID_POWER_EQUIPMENT = new SubSector(257, "Manufacture of fluid power equipment", 28120, 3);

    public static readonly SubSector MANUFACTURE_OF_PUMPS = new SubSector(258, "Manufacture of pumps", 28131, 3);

    public static readonly SubSector MANUFACTURE_OF_COMPRESSORS = new SubSector(259, "Manufacture of compressors", 28132, 3);

    public static readonly SubSector MANUFACTURE_OF_TAPS_AND_VALVES = new SubSector(260, "Manufacture of taps and valves", 28140, 3);

    public static readonly SubSector MANUFACTURE_OF_BEARINGS_GEARS_GEARING_AND_DRIVING_ELEMENTS =
        new SubSector(261, "Manufacture of bearings gears gearing and driving elements", 28150, 3);

    public static readonly SubSector MANUFACTURE_OF_OVENS_FURNACES_AND_FURNACE_BURNERS = new SubSector(262, "Manufacture of ovens furnaces and furnace burners", 28210, 3);

    public static readonly SubSector MANUFACTURE_OF_LIFTING_AND_HANDLING_EQUIPMENT = new SubSector(263, "Manufacture of lifting and handling equipment", 28220, 3);

    public static readonly SubSector MANUFACTURE_OF_OFFICE_MACHINERY_AND_EQUIPMENT_EXCEPT_COMPUTERS_AND_PERIPHERAL_EQUIPMENT =
        new SubSector(264, "Manufacture of office machinery and equipment (except computers and peripheral equipment)", 28230, 3);

    public static readonly SubSector MANUFACTURE_OF_POWER_DRIVEN_HAND_TOOLS = new SubSector(265, "Manufacture of power-driven hand tools", 28240, 3);

    public static readonly SubSector MANUFACTURE_OF_NON_DOMESTIC_COOLING_AND_VENTILATION_EQUIPMENT =
        new SubSector(266, "Manufacture of non-domestic cooling and ventilation equipment", 28250, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_GENERAL_PURPOSE_MACHINERY_N_E_C =
        new SubSector(267, "Manufacture of other general-purpose machinery n.e.c.", 28290, 3);

    public static readonly SubSector MANUFACTURE_OF_AGRICULTURAL_TRACTORS = new SubSector(268, "Manufacture of agricultural tractors", 28301, 3);

    public static readonly SubSector MANUFACTURE_OF_AGRICULTURAL_AND_FORESTRY_MACHINERY_OTHER_THAN_TRACTORS =
        new SubSector(269, "Manufacture of agricultural and forestry machinery other than tractors", 28302, 3);

    public static readonly SubSector MANUFACTURE_OF_METAL_FORMING_MACHINERY = new SubSector(270, "Manufacture of metal forming machinery", 28410, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_MACHINE_TOOLS = new SubSector(271, "Manufacture of other machine tools", 28490, 3);

    public static readonly SubSector MANUFACTURE_OF_MACHINERY_FOR_METALLURGY = new SubSector(272, "Manufacture of machinery for metallurgy", 28910, 3);

    public static readonly SubSector MANUFACTURE_OF_MACHINERY_FOR_MINING = new SubSector(273, "Manufacture of machinery for mining", 28921, 3);

    public static readonly SubSector MANUFACTURE_OF_EARTHMOVING_EQUIPMENT = new SubSector(274, "Manufacture of earthmoving equipment", 28922, 3);

    public static readonly SubSector MANUFACTURE_OF_EQUIPMENT_FOR_CONCRETE_CRUSHING_AND_SCREENING_AND_ROADWORKS =
        new SubSector(275, "Manufacture of equipment for concrete crushing and screening and roadworks", 28923, 3);

    public static readonly SubSector MANUFACTURE_OF_MACHINERY_FOR_FOOD_BEVERAGE_AND_TOBACCO_PROCESSING =
        new SubSector(276, "Manufacture of machinery for food beverage and tobacco processing", 28930, 3);

    public static readonly SubSector MANUFACTURE_OF_MACHINERY_FOR_TEXTILE_APPAREL_AND_LEATHER_PRODUCTION =
        new SubSector(277, "Manufacture of machinery for textile apparel and leather production", 28940, 3);

    public static readonly SubSector MANUFACTURE_OF_MACHINERY_FOR_PAPER_AND_PAPERBOARD_PRODUCTION =
        new SubSector(278, "Manufacture of machinery for paper and paperboard production", 28950, 3);

    public static readonly SubSector MANUFACTURE_OF_PLASTICS_AND_RUBBER_MACHINERY = new SubSector(279, "Manufacture of plastics and rubber machinery", 28960, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_SPECIAL_PURPOSE_MACHINERY_N_E_C =
        new SubSector(280, "Manufacture of other special-purpose machinery n.e.c.", 28990, 3);

    public static readonly SubSector MANUFACTURE_OF_MOTOR_VEHICLES = new SubSector(281, "Manufacture of motor vehicles", 29100, 3);

    public static readonly SubSector MANUFACTURE_OF_BODIES_COACHWORK_FOR_MOTOR_VEHICLES_EXCEPT_CARAVANS =
        new SubSector(282, "Manufacture of bodies (coachwork) for motor vehicles (except caravans)", 29201, 3);

    public static readonly SubSector MANUFACTURE_OF_TRAILERS_AND_SEMI_TRAILERS = new SubSector(283, "Manufacture of trailers and semi-trailers", 29202, 3);

    public static readonly SubSector MANUFACTURE_OF_CARAVANS = new SubSector(284, "Manufacture of caravans", 29203, 3);

    public static readonly SubSector MANUFACTURE_OF_ELECTRICAL_AND_ELECTRONIC_EQUIPMENT_FOR_MOTOR_VEHICLES_AND_THEIR_ENGINES =
        new SubSector(285, "Manufacture of electrical and electronic equipment for motor vehicles and their engines", 29310, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_PARTS_AND_ACCESSORIES_FOR_MOTOR_VEHICLES =
        new SubSector(286, "Manufacture of other parts and accessories for motor vehicles", 29320, 3);

    public static readonly SubSector BUILDING_OF_SHIPS_AND_FLOATING_STRUCTURES = new SubSector(287, "Building of ships and floating structures", 30110, 3);

    public static readonly SubSector BUILDING_OF_PLEASURE_AND_SPORTING_BOATS = new SubSector(288, "Building of pleasure and sporting boats", 30120, 3);

    public static readonly SubSector MANUFACTURE_OF_RAILWAY_LOCOMOTIVES_AND_ROLLING_STOCK = new SubSector(289, "Manufacture of railway locomotives and rolling stock", 30200, 3);

    public static readonly SubSector MANUFACTURE_OF_AIR_AND_SPACECRAFT_AND_RELATED_MACHINERY =
        new SubSector(290, "Manufacture of air and spacecraft and related machinery", 30300, 3);

    public static readonly SubSector MANUFACTURE_OF_MILITARY_FIGHTING_VEHICLES = new SubSector(291, "Manufacture of military fighting vehicles", 30400, 3);

    public static readonly SubSector MANUFACTURE_OF_MOTORCYCLES = new SubSector(292, "Manufacture of motorcycles", 30910, 3);

    public static readonly SubSector MANUFACTURE_OF_BICYCLES_AND_INVALID_CARRIAGES = new SubSector(293, "Manufacture of bicycles and invalid carriages", 30920, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_TRANSPORT_EQUIPMENT_N_E_C = new SubSector(294, "Manufacture of other transport equipment n.e.c.", 30990, 3);

    public static readonly SubSector MANUFACTURE_OF_OFFICE_AND_SHOP_FURNITURE = new SubSector(295, "Manufacture of office and shop furniture", 31010, 3);

    public static readonly SubSector MANUFACTURE_OF_KITCHEN_FURNITURE = new SubSector(296, "Manufacture of kitchen furniture", 31020, 3);

    public static readonly SubSector MANUFACTURE_OF_MATTRESSES = new SubSector(297, "Manufacture of mattresses", 31030, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_FURNITURE = new SubSector(298, "Manufacture of other furniture", 31090, 3);

    public static readonly SubSector STRIKING_OF_COINS = new SubSector(299, "Striking of coins", 32110, 3);

    public static readonly SubSector MANUFACTURE_OF_JEWELLERY_AND_RELATED_ARTICLES = new SubSector(300, "Manufacture of jewellery and related articles", 32120, 3);

    public static readonly SubSector MANUFACTURE_OF_IMITATION_JEWELLERY_AND_RELATED_ARTICLES =
        new SubSector(301, "Manufacture of imitation jewellery and related articles", 32130, 3);

    public static readonly SubSector MANUFACTURE_OF_MUSICAL_INSTRUMENTS = new SubSector(302, "Manufacture of musical instruments", 32200, 3);

    public static readonly SubSector MANUFACTURE_OF_SPORTS_GOODS = new SubSector(303, "Manufacture of sports goods", 32300, 3);

    public static readonly SubSector MANUFACTURE_OF_PROFESSIONAL_AND_ARCADE_GAMES_AND_TOYS = new SubSector(304, "Manufacture of professional and arcade games and toys", 32401, 3);

    public static readonly SubSector MANUFACTURE_OF_OTHER_GAMES_AND_TOYS_N_E_C = new SubSector(305, "Manufacture of other games and toys n.e.c.", 32409, 3);

    public static readonly SubSector MANUFACTURE_OF_MEDICAL_AND_DENTAL_INSTRUMENTS_AND_SUPPLIES =
        new SubSector(306, "Manufacture of medical and dental instruments and supplies", 32500, 3);

    public static readonly SubSector MANUFACTURE_OF_BROOMS_AND_BRUSHES = new SubSector(307, "Manufacture of brooms and brushes", 32910, 3);

    public static readonly SubSector OTHER_MANUFACTURING_N_E_C = new SubSector(308, "Other manufacturing n.e.c.", 32990, 3);

    public static readonly SubSector REPAIR_OF_FABRICATED_METAL_PRODUCTS = new SubSector(309, "Repair of fabricated metal products", 33110, 3);

    public static readonly SubSector REPAIR_OF_MACHINERY = new SubSector(310, "Repair of machinery", 33120, 3);

    public static readonly SubSector REPAIR_OF_ELECTRONIC_AND_OPTICAL_EQUIPMENT = new SubSector(311, "Repair of electronic and optical equipment", 33130, 3);

    public static readonly SubSector REPAIR_OF_ELECTRICAL_EQUIPMENT = new SubSector(312, "Repair of electrical equipment", 33140, 3);

    public static readonly SubSector REPAIR_AND_MAINTENANCE_OF_SHIPS_AND_BOATS = new SubSector(313, "Repair and maintenance of ships and boats", 33150, 3);

    public static readonly SubSector REPAIR_AND_MAINTENANCE_OF_AIRCRAFT_AND_SPACECRAFT = new SubSector(314, "Repair and maintenance of aircraft and spacecraft", 33160, 3);

    public static readonly SubSector REPAIR_AND_MAINTENANCE_OF_OTHER_TRANSPORT_EQUIPMENT_N_E_C =
        new SubSector(315, "Repair and maintenance of other transport equipment n.e.c.", 33170, 3);

    public static readonly SubSector REPAIR_OF_OTHER_EQUIPMENT = new SubSector(316, "Repair of other equipment", 33190, 3);

    /// <summary>
    /// This is the final `SectorId` 3 entry, with value 317 and code 33200. Value 318 is left
    /// unused before the sector 4 run.
    /// </summary>
    public static readonly SubSector INSTALLATION_OF_INDUSTRIAL_MACHINERY_AND_EQUIPMENT =
        new SubSector(317, "Installation of industrial machinery and equipment", 33200, 3);

    /// <summary>
    /// The `SectorId` 4 run starts here and covers values 319 to 326 and codes 35110 to 35300. For
    /// example, `PRODUCTION_OF_ELECTRICITY.Sector` resolves through `FromValue&lt;Sector&gt;(4)`.
    /// </summary>
    public static readonly SubSector PRODUCTION_OF_ELECTRICITY = new SubSector(319, "Production of electricity", 35110, 4);

    public static readonly SubSector TRANSMISSION_OF_ELECTRICITY = new SubSector(320, "Transmission of electricity", 35120, 4);

    public static readonly SubSector DISTRIBUTION_OF_ELECTRICITY = new SubSector(321, "Distribution of electricity", 35130, 4);

    public static readonly SubSector TRADE_OF_ELECTRICITY = new SubSector(322, "Trade of electricity", 35140, 4);

    public static readonly SubSector MANUFACTURE_OF_GAS = new SubSector(323, "Manufacture of gas", 35210, 4);

    public static readonly SubSector DISTRIBUTION_OF_GASEOUS_FUELS_THROUGH_MAINS = new SubSector(324, "Distribution of gaseous fuels through mains", 35220, 4);

    public static readonly SubSector TRADE_OF_GAS_THROUGH_MAINS = new SubSector(325, "Trade of gas through mains", 35230, 4);

    public static readonly SubSector STEAM_AND_AIR_CONDITIONING_SUPPLY = new SubSector(326, "Steam and air conditioning supply", 35300, 4);

    /// <summary>
    /// Value 327 is skipped at the change from sector 4. The `SectorId` 5 run covers values 328 to
    /// 336 and codes 36000 to 39000.
    /// </summary>
    public static readonly SubSector WATER_COLLECTION_TREATMENT_AND_SUPPLY = new SubSector(328, "Water collection treatment and supply", 36000, 5);

    public static readonly SubSector SEWERAGE = new SubSector(329, "Sewerage", 37000, 5);

    public static readonly SubSector COLLECTION_OF_NON_HAZARDOUS_WASTE = new SubSector(330, "Collection of non-hazardous waste", 38110, 5);

    public static readonly SubSector COLLECTION_OF_HAZARDOUS_WASTE = new SubSector(331, "Collection of hazardous waste", 38120, 5);

    public static readonly SubSector TREATMENT_AND_DISPOSAL_OF_NON_HAZARDOUS_WASTE = new SubSector(332, "Treatment and disposal of non-hazardous waste", 38210, 5);

    public static readonly SubSector TREATMENT_AND_DISPOSAL_OF_HAZARDOUS_WASTE = new SubSector(333, "Treatment and disposal of hazardous waste", 38220, 5);

    public static readonly SubSector DISMANTLING_OF_WRECKS = new SubSector(334, "Dismantling of wrecks", 38310, 5);

    public static readonly SubSector RECOVERY_OF_SORTED_MATERIALS = new SubSector(335, "Recovery of sorted materials", 38320, 5);

    public static readonly SubSector REMEDIATION_ACTIVITIES_AND_OTHER_WASTE_MANAGEMENT_SERVICES =
        new SubSector(336, "Remediation activities and other waste management services", 39000, 5);

    /// <summary>
    /// Value 337 is skipped. The `SectorId` 6 run covers values 338 to 362 and codes 41100 to
    /// 43999.
    /// </summary>
    public static readonly SubSector DEVELOPMENT_OF_BUILDING_PROJECTS = new SubSector(338, "Development of building projects", 41100, 6);

    public static readonly SubSector CONSTRUCTION_OF_COMMERCIAL_BUILDINGS = new SubSector(339, "Construction of commercial buildings", 41201, 6);

    public static readonly SubSector CONSTRUCTION_OF_DOMESTIC_BUILDINGS = new SubSector(340, "Construction of domestic buildings", 41202, 6);

    public static readonly SubSector CONSTRUCTION_OF_ROADS_AND_MOTORWAYS = new SubSector(341, "Construction of roads and motorways", 42110, 6);

    public static readonly SubSector CONSTRUCTION_OF_RAILWAYS_AND_UNDERGROUND_RAILWAYS = new SubSector(342, "Construction of railways and underground railways", 42120, 6);

    public static readonly SubSector CONSTRUCTION_OF_BRIDGES_AND_TUNNELS = new SubSector(343, "Construction of bridges and tunnels", 42130, 6);

    public static readonly SubSector CONSTRUCTION_OF_UTILITY_PROJECTS_FOR_FLUIDS = new SubSector(344, "Construction of utility projects for fluids", 42210, 6);

    public static readonly SubSector CONSTRUCTION_OF_UTILITY_PROJECTS_FOR_ELECTRICITY_AND_TELECOMMUNICATIONS =
        new SubSector(345, "Construction of utility projects for electricity and telecommunications", 42220, 6);

    public static readonly SubSector CONSTRUCTION_OF_WATER_PROJECTS = new SubSector(346, "Construction of water projects", 42910, 6);

    public static readonly SubSector CONSTRUCTION_OF_OTHER_CIVIL_ENGINEERING_PROJECTS_N_E_C =
        new SubSector(347, "Construction of other civil engineering projects n.e.c.", 42990, 6);

    public static readonly SubSector DEMOLITION = new SubSector(348, "Demolition", 43110, 6);

    public static readonly SubSector SITE_PREPARATION = new SubSector(349, "Site preparation", 43120, 6);

    public static readonly SubSector TEST_DRILLING_AND_BORING = new SubSector(350, "Test drilling and boring", 43130, 6);

    public static readonly SubSector ELECTRICAL_INSTALLATION = new SubSector(351, "Electrical installation", 43210, 6);

    public static readonly SubSector PLUMBING_HEAT_AND_AIR_CONDITIONING_INSTALLATION = new SubSector(352, "Plumbing heat and air-conditioning installation", 43220, 6);

    public static readonly SubSector OTHER_CONSTRUCTION_INSTALLATION = new SubSector(353, "Other construction installation", 43290, 6);

    public static readonly SubSector PLASTERING = new SubSector(354, "Plastering", 43310, 6);

    public static readonly SubSector JOINERY_INSTALLATION = new SubSector(355, "Joinery installation", 43320, 6);

    public static readonly SubSector FLOOR_AND_WALL_COVERING = new SubSector(356, "Floor and wall covering", 43330, 6);

    public static readonly SubSector PAINTING = new SubSector(357, "Painting", 43341, 6);

    public static readonly SubSector GLAZING = new SubSector(358, "Glazing", 43342, 6);

    public static readonly SubSector OTHER_BUILDING_COMPLETION_AND_FINISHING = new SubSector(359, "Other building completion and finishing", 43390, 6);

    public static readonly SubSector ROOFING_ACTIVITIES = new SubSector(360, "Roofing activities", 43910, 6);

    /// <summary>
    /// Codes 43991 and 43999 are the last two of sector 6 and differ only in the final digit.
    /// </summary>
    public static readonly SubSector SCAFFOLD_ERECTION = new SubSector(361, "Scaffold erection", 43991, 6);

    public static readonly SubSector OTHER_SPECIALISED_CONSTRUCTION_ACTIVITIES_N_E_C = new SubSector(362, "Other specialised construction activities n.e.c.", 43999, 6);

    /// <summary>
    /// Value 363 is skipped. The `SectorId` 7 run starts here with code 45111 and covers values 364
    /// to 466, the second-longest run in the table.
    /// </summary>
    public static readonly SubSector SALE_OF_NEW_CARS_AND_LIGHT_MOTOR_VEHICLES = new SubSector(364, "Sale of new cars and light motor vehicles", 45111, 7);

    public static readonly SubSector SALE_OF_USED_CARS_AND_LIGHT_MOTOR_VEHICLES = new SubSector(365, "Sale of used cars and light motor vehicles", 45112, 7);

    public static readonly SubSector SALE_OF_OTHER_MOTOR_VEHICLES = new SubSector(366, "Sale of other motor vehicles", 45190, 7);

    public static readonly SubSector MAINTENANCE_AND_REPAIR_OF_MOTOR_VEHICLES = new SubSector(367, "Maintenance and repair of motor vehicles", 45200, 7);

    public static readonly SubSector WHOLESALE_TRADE_OF_MOTOR_VEHICLE_PARTS_AND_ACCESSORIES =
        new SubSector(368, "Wholesale trade of motor vehicle parts and accessories", 45310, 7);

    public static readonly SubSector RETAIL_TRADE_OF_MOTOR_VEHICLE_PARTS_AND_ACCESSORIES = new SubSector(369, "Retail trade of motor vehicle parts and accessories", 45320, 7);

    public static readonly SubSector SALE_MAINTENANCE_AND_REPAIR_OF_MOTORCYCLES_AND_RELATED_PARTS_AND_ACCESSORIES =
        new SubSector(370, "Sale maintenance and repair of motorcycles and related parts and accessories", 45400, 7);

    public static readonly SubSector AGENTS_SELLING_AGRICULTURAL_RAW_MATERIALS_LIVESTOCK_TEXTILE_RAW_MATERIALS_AND_SEMI_FINISHED_GOODS =
        new SubSector(371, "Agents selling agricultural raw materials livestock textile raw materials and semi-finished goods", 46110, 7);

    public static readonly SubSector AGENTS_INVOLVED_IN_THE_SALE_OF_FUELS_ORES_METALS_AND_INDUSTRIAL_CHEMICALS =
        new SubSector(372, "Agents involved in the sale of fuels ores metals and industrial chemicals", 46120, 7);

    public static readonly SubSector AGENTS_INVOLVED_IN_THE_SALE_OF_TIMBER_AND_BUILDING_MATERIALS =
        new SubSector(373, "Agents involved in the sale of timber and building materials", 46130, 7);

    public static readonly SubSector AGENTS_INVOLVED_IN_THE_SALE_OF_MACHINERY_INDUSTRIAL_EQUIPMENT_SHIPS_AND_AIRCRAFT =
        new SubSector(374, "Agents involved in the sale of machinery industrial equipment ships and aircraft", 46140, 7);

    public static readonly SubSector AGENTS_INVOLVED_IN_THE_SALE_OF_FURNITURE_HOUSEHOLD_GOODS_HARDWARE_AND_IRONMONGERY =
        new SubSector(375, "Agents involved in the sale of furniture household goods hardware and ironmongery", 46150, 7);

    public static readonly SubSector AGENTS_INVOLVED_IN_THE_SALE_OF_TEXTILES_CLOTHING_FUR_FOOTWEAR_AND_LEATHER_GOODS =
        new SubSector(376, "Agents involved in the sale of textiles clothing fur footwear and leather goods", 46160, 7);

    public static readonly SubSector AGENTS_INVOLVED_IN_THE_SALE_OF_FOOD_BEVERAGES_AND_TOBACCO =
        new SubSector(377, "Agents involved in the sale of food beverages and tobacco", 46170, 7);

    public static readonly SubSector AGENTS_SPECIALISED_IN_THE_SALE_OF_OTHER_PARTICULAR_PRODUCTS =
        new SubSector(378, "Agents specialised in the sale of other particular products", 46180, 7);

    public static readonly SubSector AGENTS_INVOLVED_IN_THE_SALE_OF_A_VARIETY_OF_GOODS = new SubSector(379, "Agents involved in the sale of a variety of goods", 46190, 7);

    public static readonly SubSector WHOLESALE_OF_GRAIN_UNMANUFACTURED_TOBACCO_SEEDS_AND_ANIMAL_FEEDS = new SubSector(380, "Wholesale of grain unmanufactured tobacco seeds and animal feeds", 46210, 7);

    public static readonly SubSector WHOLESALE_OF_FLOWERS_AND_PLANTS = new SubSector(381, "Wholesale of flowers and plants", 46220, 7);

    public static readonly SubSector WHOLESALE_OF_LIVE_ANIMALS = new SubSector(382, "Wholesale of live animals", 46230, 7);

    public static readonly SubSector WHOLESALE_OF_HIDES_SKINS_AND_LEATHER = new SubSector(383, "Wholesale of hides skins and leather", 46240, 7);

    public static readonly SubSector WHOLESALE_OF_FRUIT_AND_VEGETABLES = new SubSector(384, "Wholesale of fruit and vegetables", 46310, 7);

    public static readonly SubSector WHOLESALE_OF_MEAT_AND_MEAT_PRODUCTS = new SubSector(385, "Wholesale of meat and meat products", 46320, 7);

    public static readonly SubSector WHOLESALE_OF_DAIRY_PRODUCTS_EGGS_AND_EDIBLE_OILS_AND_FATS = new SubSector(386, "Wholesale of dairy products eggs and edible oils and fats", 46330, 7);

    public static readonly SubSector WHOLESALE_OF_FRUIT_AND_VEGETABLE_JUICES_MINERAL_WATER_AND_SOFT_DRINKS =
        new SubSector(387, "Wholesale of fruit and vegetable juices mineral water and soft drinks", 46341, 7);

    public static readonly SubSector WHOLESALE_OF_WINE_BEER_SPIRITS_AND_OTHER_ALCOHOLIC_BEVERAGES = new SubSector(388, "Wholesale of wine beer spirits and other alcoholic beverages", 46342, 7);

    public static readonly SubSector WHOLESALE_OF_TOBACCO_PRODUCTS = new SubSector(389, "Wholesale of tobacco products", 46350, 7);

    public static readonly SubSector WHOLESALE_OF_SUGAR_AND_CHOCOLATE_AND_SUGAR_CONFECTIONERY = new SubSector(390, "Wholesale of sugar and chocolate and sugar confectionery", 46360, 7);

    public static readonly SubSector WHOLESALE_OF_COFFEE_TEA_COCOA_AND_SPICES = new SubSector(391, "Wholesale of coffee tea cocoa and spices", 46370, 7);

    public static readonly SubSector WHOLESALE_OF_OTHER_FOOD_INCLUDING_FISH_CRUSTACEANS_AND_MOLLUSCS =
        new SubSector(392, "Wholesale of other food including fish crustaceans and molluscs", 46380, 7);

    public static readonly SubSector NON_SPECIALISED_WHOLESALE_OF_FOOD_BEVERAGES_AND_TOBACCO =
        new SubSector(393, "Non-specialised wholesale of food beverages and tobacco", 46390, 7);

    public static readonly SubSector WHOLESALE_OF_TEXTILES = new SubSector(394, "Wholesale of textiles", 46410, 7);

    public static readonly SubSector WHOLESALE_OF_CLOTHING_AND_FOOTWEAR = new SubSector(395, "Wholesale of clothing and footwear", 46420, 7);

    public static readonly SubSector WHOLESALE_OF_AUDIO_TAPES_RECORDS_CDS_AND_VIDEO_TAPES_AND_THE_EQUIPMENT_ON_WHICH_THESE_ARE_PLAYED =
        new SubSector(396, "Wholesale of audio tapes records CDs and video tapes and the equipment on which these are played", 46431, 7);

    /// <summary>
    /// The identifier and display name differ here: "&amp;", "CD's" and parentheses in the `Name`
    /// string become words or disappear in the field name.
    /// </summary>
    public static readonly SubSector WHOLESALE_OF_RADIO_TELEVISION_GOODS_AND_ELECTRICAL_HOUSEHOLD_APPLIANCES_OTHER_THAN_RECORDS_TAPES_CDS_AND_VIDEO_TAPES_AND_THE_EQUIPMENT_USED_FOR_PLAYING_THEM =
        new SubSector(397, "Wholesale of radio television goods & electrical household appliances (other than records tapes CD's & video tapes and the equipment used for playing them)", 46439, 7);

    public static readonly SubSector WHOLESALE_OF_CHINA_AND_GLASSWARE_AND_CLEANING_MATERIALS =
        new SubSector(398, "Wholesale of china and glassware and cleaning materials", 46440, 7);

    public static readonly SubSector WHOLESALE_OF_PERFUME_AND_COSMETICS = new SubSector(399, "Wholesale of perfume and cosmetics", 46450, 7);

    public static readonly SubSector WHOLESALE_OF_PHARMACEUTICAL_GOODS = new SubSector(400, "Wholesale of pharmaceutical goods", 46460, 7);

    public static readonly SubSector WHOLESALE_OF_FURNITURE_CARPETS_AND_LIGHTING_EQUIPMENT =
        new SubSector(401, "Wholesale of furniture carpets and lighting equipment", 46470, 7);

    public static readonly SubSector WHOLESALE_OF_WATCHES_AND_JEWELLERY = new SubSector(402, "Wholesale of watches and jewellery", 46480, 7);

    public static readonly SubSector WHOLESALE_OF_MUSICAL_INSTRUMENTS = new SubSector(403, "Wholesale of musical instruments", 46491, 7);

    /// <summary>
    /// This `Name` ends in "n.e.c" without the final full stop that most other entries have. Exact
    /// string matches on names will see that difference.
    /// </summary>
    public static readonly SubSector WHOLESALE_OF_HOUSEHOLD_GOODS_OTHER_THAN_MUSICAL_INSTRUMENTS_N_E_C =
        new SubSector(404, "Wholesale of household goods (other than musical instruments) n.e.c", 46499, 7);

    public static readonly SubSector WHOLESALE_OF_COMPUTERS_COMPUTER_PERIPHERAL_EQUIPMENT_AND_SOFTWARE =
        new SubSector(405, "Wholesale of computers computer peripheral equipment and software", 46510, 7);

    public static readonly SubSector WHOLESALE_OF_ELECTRONIC_AND_TELECOMMUNICATIONS_EQUIPMENT_AND_PARTS =
        new SubSector(406, "Wholesale of electronic and telecommunications equipment and parts", 46520, 7);

    public static readonly SubSector WHOLESALE_OF_AGRICULTURAL_MACHINERY_EQUIPMENT_AND_SUPPLIES =
        new SubSector(407, "Wholesale of agricultural machinery equipment and supplies", 46610, 7);

    public static readonly SubSector WHOLESALE_OF_MACHINE_TOOLS = new SubSector(408, "Wholesale of machine tools", 46620, 7);

    public static readonly SubSector WHOLESALE_OF_MINING_CONSTRUCTION_AND_CIVIL_ENGINEERING_MACHINERY =
        new SubSector(409, "Wholesale of mining construction and civil engineering machinery", 46630, 7);

    public static readonly SubSector WHOLESALE_OF_MACHINERY_FOR_THE_TEXTILE_INDUSTRY_AND_OF_SEWING_AND_KNITTING_MACHINES =
        new SubSector(410, "Wholesale of machinery for the textile industry and of sewing and knitting machines", 46640, 7);

    public static readonly SubSector WHOLESALE_OF_OFFICE_FURNITURE = new SubSector(411, "Wholesale of office furniture", 46650, 7);

    public static readonly SubSector WHOLESALE_OF_OTHER_OFFICE_MACHINERY_AND_EQUIPMENT = new SubSector(412, "Wholesale of other office machinery and equipment", 46660, 7);

    public static readonly SubSector WHOLESALE_OF_OTHER_MACHINERY_AND_EQUIPMENT = new SubSector(413, "Wholesale of other machinery and equipment", 46690, 7);

    public static readonly SubSector WHOLESALE_OF_PETROLEUM_AND_PETROLEUM_PRODUCTS = new SubSector(414, "Wholesale of petroleum and petroleum products", 46711, 7);

    public static readonly SubSector WHOLESALE_OF_OTHER_FUELS_AND_RELATED_PRODUCTS = new SubSector(415, "Wholesale of other fuels and related products", 46719, 7);

    public static readonly SubSector WHOLESALE_OF_METALS_AND_METAL_ORES = new SubSector(416, "Wholesale of metals and metal ores", 46720, 7);

    public static readonly SubSector WHOLESALE_OF_WOOD_CONSTRUCTION_MATERIALS_AND_SANITARY_EQUIPMENT =
        new SubSector(417, "Wholesale of wood construction materials and sanitary equipment", 46730, 7);

    public static readonly SubSector WHOLESALE_OF_HARDWARE_PLUMBING_AND_HEATING_EQUIPMENT_AND_SUPPLIES =
        new SubSector(418, "Wholesale of hardware plumbing and heating equipment and supplies", 46740, 7);

    public static readonly SubSector WHOLESALE_OF_CHEMICAL_PRODUCTS = new SubSector(419, "Wholesale of chemical products", 46750, 7);

    public static readonly SubSector WHOLESALE_OF_OTHER_INTERMEDIATE_PRODUCTS = new SubSector(420, "Wholesale of other intermediate products", 46760, 7);

    public static readonly SubSector WHOLESALE_OF_WASTE_AND_SCRAP = new SubSector(421, "Wholesale of waste and scrap", 46770, 7);

    public static readonly SubSector NON_SPECIALISED_WHOLESALE_TRADE = new SubSector(422, "Non-specialised wholesale trade", 46900, 7);

    public static readonly SubSector RETAIL_SALE_IN_NON_SPECIALISED_STORES_WITH_FOOD_BEVERAGES_OR_TOBACCO_PREDOMINATING =
        new SubSector(423, "Retail sale in non-specialised stores with food beverages or tobacco predominating", 47110, 7);

    public static readonly SubSector OTHER_RETAIL_SALE_IN_NON_SPECIALISED_STORES = new SubSector(424, "Other retail sale in non-specialised stores", 47190, 7);

    public static readonly SubSector RETAIL_SALE_OF_FRUIT_AND_VEGETABLES_IN_SPECIALISED_STORES =
        new SubSector(425, "Retail sale of fruit and vegetables in specialised stores", 47210, 7);

    public static readonly SubSector RETAIL_SALE_OF_MEAT_AND_MEAT_PRODUCTS_IN_SPECIALISED_STORES =
        new SubSector(426, "Retail sale of meat and meat products in specialised stores", 47220, 7);

    public static readonly SubSector RETAIL_SALE_OF_FISH_CRUSTACEANS_AND_MOLLUSCS_IN_SPECIALISED_STORES =
        new SubSector(427, "Retail sale of fish crustaceans and molluscs in specialised stores", 47230, 7);

    public static readonly SubSector RETAIL_SALE_OF_BREAD_CAKES_FLOUR_CONFECTIONERY_AND_SUGAR_CONFECTIONERY_IN_SPECIALISED_STORES =
        new SubSector(428, "Retail sale of bread cakes flour confectionery and sugar confectionery in specialised stores", 47240, 7);

    public static readonly SubSector RETAIL_SALE_OF_BEVERAGES_IN_SPECIALISED_STORES = new SubSector(429, "Retail sale of beverages in specialised stores", 47250, 7);

    public static readonly SubSector RETAIL_SALE_OF_TOBACCO_PRODUCTS_IN_SPECIALISED_STORES =
        new SubSector(430, "Retail sale of tobacco products in specialised stores", 47260, 7);

    public static readonly SubSector OTHER_RETAIL_SALE_OF_FOOD_IN_SPECIALISED_STORES = new SubSector(431, "Other retail sale of food in specialised stores", 47290, 7);

    public static readonly SubSector RETAIL_SALE_OF_AUTOMOTIVE_FUEL_IN_SPECIALISED_STORES =
        new SubSector(432, "Retail sale of automotive fuel in specialised stores", 47300, 7);

    public static readonly SubSector RETAIL_SALE_OF_COMPUTERS_PERIPHERAL_UNITS_AND_SOFTWARE_IN_SPECIALISED_STORES =
        new SubSector(433, "Retail sale of computers peripheral units and software in specialised stores", 47410, 7);

    public static readonly SubSector RETAIL_SALE_OF_MOBILE_TELEPHONES = new SubSector(434, "Retail sale of mobile telephones", 47421, 7);

    public static readonly SubSector RETAIL_SALE_OF_TELECOMMUNICATIONS_EQUIPMENT_OTHER_THAN_MOBILE_TELEPHONES =
        new SubSector(435, "Retail sale of telecommunications equipment other than mobile telephones", 47429, 7);

    public static readonly SubSector RETAIL_SALE_OF_AUDIO_AND_VIDEO_EQUIPMENT_IN_SPECIALISED_STORES =
        new SubSector(436, "Retail sale of audio and video equipment in specialised stores", 47430, 7);

    public static readonly SubSector RETAIL_SALE_OF_TEXTILES_IN_SPECIALISED_STORES = new SubSector(437, "Retail sale of textiles in specialised stores", 47510, 7);

    public static readonly SubSector RETAIL_SALE_OF_HARDWARE_PAINTS_AND_GLASS_IN_SPECIALISED_STORES =
        new SubSector(438, "Retail sale of hardware paints and glass in specialised stores", 47520, 7);

    public static readonly SubSector RETAIL_SALE_OF_CARPETS_RUGS_WALL_AND_FLOOR_COVERINGS_IN_SPECIALISED_STORES =
        new SubSector(439, "Retail sale of carpets rugs wall and floor coverings in specialised stores", 47530, 7);

    public static readonly SubSector RETAIL_SALE_OF_ELECTRICAL_HOUSEHOLD_APPLIANCES_IN_SPECIALISED_STORES =
        new SubSector(440, "Retail sale of electrical household appliances in specialised stores", 47540, 7);

    public static readonly SubSector RETAIL_SALE_OF_MUSICAL_INSTRUMENTS_AND_SCORES = new SubSector(441, "Retail sale of musical instruments and scores", 47591, 7);

    public static readonly SubSector RETAIL_OF_FURNITURE_LIGHTING_AND_SIMILAR_NOT_MUSICAL_INSTRUMENTS_OR_SCORES_IN_SPECIALISED_STORE =
        new SubSector(442, "Retail of furniture lighting and similar (not musical instruments or scores) in specialised store", 47599, 7);

    public static readonly SubSector RETAIL_SALE_OF_BOOKS_IN_SPECIALISED_STORES = new SubSector(443, "Retail sale of books in specialised stores", 47610, 7);

    public static readonly SubSector RETAIL_SALE_OF_NEWSPAPERS_AND_STATIONERY_IN_SPECIALISED_STORES =
        new SubSector(444, "Retail sale of newspapers and stationery in specialised stores", 47620, 7);

    public static readonly SubSector RETAIL_SALE_OF_MUSIC_AND_VIDEO_RECORDINGS_IN_SPECIALISED_STORES =
        new SubSector(445, "Retail sale of music and video recordings in specialised stores", 47630, 7);

    public static readonly SubSector RETAIL_SALE_OF_SPORTS_GOODS_FISHING_GEAR_CAMPING_GOODS_BOATS_AND_BICYCLES =
        new SubSector(446, "Retail sale of sports goods fishing gear camping goods boats and bicycles", 47640, 7);

    public static readonly SubSector RETAIL_SALE_OF_GAMES_AND_TOYS_IN_SPECIALISED_STORES = new SubSector(447, "Retail sale of games and toys in specialised stores", 47650, 7);

    public static readonly SubSector RETAIL_SALE_OF_CLOTHING_IN_SPECIALISED_STORES = new SubSector(448, "Retail sale of clothing in specialised stores", 47710, 7);

    public static readonly SubSector RETAIL_SALE_OF_FOOTWEAR_IN_SPECIALISED_STORES = new SubSector(449, "Retail sale of footwear in specialised stores", 47721, 7);

    public static readonly SubSector RETAIL_SALE_OF_LEATHER_GOODS_IN_SPECIALISED_STORES = new SubSector(450, "Retail sale of leather goods in specialised stores", 47722, 7);

    public static readonly SubSector DISPENSING_CHEMIST_IN_SPECIALISED_STORES = new SubSector(451, "Dispensing chemist in specialised stores", 47730, 7);

    public static readonly SubSector RETAIL_SALE_OF_HEARING_AIDS = new SubSector(452, "Retail sale of hearing aids", 47741, 7);

    public static readonly SubSector RETAIL_SALE_OF_MEDICAL_AND_ORTHOPAEDIC_GOODS_IN_SPECIALISED_STORES_NOT_INCL_HEARING_AIDS_N_E_C =
        new SubSector(453, "Retail sale of medical and orthopaedic goods in specialised stores (not incl. hearing aids) n.e.c.", 47749, 7);

    public static readonly SubSector RETAIL_SALE_OF_COSMETIC_AND_TOILET_ARTICLES_IN_SPECIALISED_STORES =
        new SubSector(454, "Retail sale of cosmetic and toilet articles in specialised stores", 47750, 7);

    public static readonly SubSector RETAIL_SALE_OF_FLOWERS_PLANTS_SEEDS_FERTILIZERS_PET_ANIMALS_AND_PET_FOOD_IN_SPECIALISED_STORES =
        new SubSector(455, "Retail sale of flowers plants seeds fertilizers pet animals and pet food in specialised stores", 47760, 7);

    public static readonly SubSector RETAIL_SALE_OF_WATCHES_AND_JEWELLERY_IN_SPECIALISED_STORES =
        new SubSector(456, "Retail sale of watches and jewellery in specialised stores", 47770, 7);

    public static readonly SubSector RETAIL_SALE_IN_COMMERCIAL_ART_GALLERIES = new SubSector(457, "Retail sale in commercial art galleries", 47781, 7);

    public static readonly SubSector RETAIL_SALE_BY_OPTICIANS = new SubSector(458, "Retail sale by opticians", 47782, 7);

    public static readonly SubSector OTHER_RETAIL_SALE_OF_NEW_GOODS_IN_SPECIALISED_STORES_NOT_COMMERCIAL_ART_GALLERIES_AND_OPTICIANS =
        new SubSector(459, "Other retail sale of new goods in specialised stores (not commercial art galleries and opticians)", 47789, 7);

    public static readonly SubSector RETAIL_SALE_OF_ANTIQUES_INCLUDING_ANTIQUE_BOOKS_IN_STORES =
        new SubSector(460, "Retail sale of antiques including antique books in stores", 47791, 7);

    public static readonly SubSector RETAIL_SALE_OF_OTHER_SECOND_HAND_GOODS_IN_STORES_NOT_INCL_ANTIQUES =
        new SubSector(461, "Retail sale of other second-hand goods in stores (not incl. antiques)", 47799, 7);

    public static readonly SubSector RETAIL_SALE_VIA_STALLS_AND_MARKETS_OF_FOOD_BEVERAGES_AND_TOBACCO_PRODUCTS =
        new SubSector(462, "Retail sale via stalls and markets of food beverages and tobacco products", 47810, 7);

    public static readonly SubSector RETAIL_SALE_VIA_STALLS_AND_MARKETS_OF_TEXTILES_CLOTHING_AND_FOOTWEAR =
        new SubSector(463, "Retail sale via stalls and markets of textiles clothing and footwear", 47820, 7);

    public static readonly SubSector RETAIL_SALE_VIA_STALLS_AND_MARKETS_OF_OTHER_GOODS = new SubSector(464, "Retail sale via stalls and markets of other goods", 47890, 7);

    public static readonly SubSector RETAIL_SALE_VIA_MAIL_ORDER_HOUSES_OR_VIA_INTERNET = new SubSector(465, "Retail sale via mail order houses or via Internet", 47910, 7);

    /// <summary>
    /// This is the last `SectorId` 7 entry, with value 466 and code 47990.
    /// </summary>
    public static readonly SubSector OTHER_RETAIL_SALE_NOT_IN_STORES_STALLS_OR_MARKETS = new SubSector(466, "Other retail sale not in stores stalls or markets", 47990, 7);

    /// <summary>
    /// Value 467 is skipped. The `SectorId` 8 run covers values 468 to 500 and codes 49100 to
    /// 53202.
    /// </summary>
    public static readonly SubSector PASSENGER_RAIL_TRANSPORT_INTERURBAN = new SubSector(468, "Passenger rail transport interurban", 49100, 8);

    public static readonly SubSector FREIGHT_RAIL_TRANSPORT = new SubSector(469, "Freight rail transport", 49200, 8);

    public static readonly SubSector URBAN_AND_SUBURBAN_PASSENGER_RAILWAY_TRANSPORTATION_BY_UNDERGROUND_METRO_AND_SIMILAR_SYSTEMS =
        new SubSector(470, "Urban and suburban passenger railway transportation by underground metro and similar systems", 49311, 8);

    public static readonly SubSector OTHER_URBAN_SUBURBAN_OR_METROPOLITAN_PASSENGER_LAND_TRANSPORT_NOT_UNDERGROUND_METRO_OR_SIMILAR =
        new SubSector(471, "Other urban suburban or metropolitan passenger land transport (not underground metro or similar)", 49319, 8);

    public static readonly SubSector TAXI_OPERATION = new SubSector(472, "Taxi operation", 49320, 8);

    public static readonly SubSector OTHER_PASSENGER_LAND_TRANSPORT = new SubSector(473, "Other passenger land transport", 49390, 8);

    public static readonly SubSector FREIGHT_TRANSPORT_BY_ROAD = new SubSector(474, "Freight transport by road", 49410, 8);

    public static readonly SubSector REMOVAL_SERVICES = new SubSector(475, "Removal services", 49420, 8);

    public static readonly SubSector TRANSPORT_VIA_PIPELINE = new SubSector(476, "Transport via pipeline", 49500, 8);

    public static readonly SubSector SEA_AND_COASTAL_PASSENGER_WATER_TRANSPORT = new SubSector(477, "Sea and coastal passenger water transport", 50100, 8);

    public static readonly SubSector SEA_AND_COASTAL_FREIGHT_WATER_TRANSPORT = new SubSector(478, "Sea and coastal freight water transport", 50200, 8);

    public static readonly SubSector INLAND_PASSENGER_WATER_TRANSPORT = new SubSector(479, "Inland passenger water transport", 50300, 8);

    public static readonly SubSector INLAND_FREIGHT_WATER_TRANSPORT = new SubSector(480, "Inland freight water transport", 50400, 8);

    public static readonly SubSector SCHEDULED_PASSENGER_AIR_TRANSPORT = new SubSector(481, "Scheduled passenger air transport", 51101, 8);

    public static readonly SubSector NON_SCHEDULED_PASSENGER_AIR_TRANSPORT = new SubSector(482, "Non-scheduled passenger air transport", 51102, 8);

    public static readonly SubSector FREIGHT_AIR_TRANSPORT = new SubSector(483, "Freight air transport", 51210, 8);

    public static readonly SubSector SPACE_TRANSPORT = new SubSector(484, "Space transport", 51220, 8);

    public static readonly SubSector OPERATION_OF_WAREHOUSING_AND_STORAGE_FACILITIES_FOR_WATER_TRANSPORT_ACTIVITIES =
        new SubSector(485, "Operation of warehousing and storage facilities for water transport activities", 52101, 8);

    public static readonly SubSector OPERATION_OF_WAREHOUSING_AND_STORAGE_FACILITIES_FOR_AIR_TRANSPORT_ACTIVITIES =
        new SubSector(486, "Operation of warehousing and storage facilities for air transport activities", 52102, 8);

    public static readonly SubSector OPERATION_OF_WAREHOUSING_AND_STORAGE_FACILITIES_FOR_LAND_TRANSPORT_ACTIVITIES =
        new SubSector(487, "Operation of warehousing and storage facilities for land transport activities", 52103, 8);

    public static readonly SubSector OPERATION_OF_RAIL_FREIGHT_TERMINALS = new SubSector(488, "Operation of rail freight terminals", 52211, 8);

    public static readonly SubSector OPERATION_OF_RAIL_PASSENGER_FACILITIES_AT_RAILWAY_STATIONS =
        new SubSector(489, "Operation of rail passenger facilities at railway stations", 52212, 8);

    public static readonly SubSector OPERATION_OF_BUS_AND_COACH_PASSENGER_FACILITIES_AT_BUS_AND_COACH_STATIONS =
        new SubSector(490, "Operation of bus and coach passenger facilities at bus and coach stations", 52213, 8);

    public static readonly SubSector OTHER_SERVICE_ACTIVITIES_INCIDENTAL_TO_LAND_TRANSPORTATION_N_E_C =
        new SubSector(491, "Other service activities incidental to land transportation n.e.c.", 52219, 8);

    public static readonly SubSector SERVICE_ACTIVITIES_INCIDENTAL_TO_WATER_TRANSPORTATION = new SubSector(492, "Service activities incidental to water transportation", 52220, 8);

    public static readonly SubSector SERVICE_ACTIVITIES_INCIDENTAL_TO_AIR_TRANSPORTATION = new SubSector(493, "Service activities incidental to air transportation", 52230, 8);

    public static readonly SubSector CARGO_HANDLING_FOR_WATER_TRANSPORT_ACTIVITIES = new SubSector(494, "Cargo handling for water transport activities", 52241, 8);

    public static readonly SubSector CARGO_HANDLING_FOR_AIR_TRANSPORT_ACTIVITIES = new SubSector(495, "Cargo handling for air transport activities", 52242, 8);

    public static readonly SubSector CARGO_HANDLING_FOR_LAND_TRANSPORT_ACTIVITIES = new SubSector(496, "Cargo handling for land transport activities", 52243, 8);

    public static readonly SubSector OTHER_TRANSPORTATION_SUPPORT_ACTIVITIES = new SubSector(497, "Other transportation support activities", 52290, 8);

    public static readonly SubSector POSTAL_ACTIVITIES_UNDER_UNIVERSAL_SERVICE_OBLIGATION = new SubSector(498, "Postal activities under universal service obligation", 53100, 8);

    public static readonly SubSector LICENSED_CARRIERS = new SubSector(499, "Licensed carriers", 53201, 8);

    public static readonly SubSector UNLICENSED_CARRIERS = new SubSector(500, "Unlicensed carriers", 53202, 8);

    /// <summary>
    /// Value 501 is skipped. The `SectorId` 9 run covers values 502 to 514 and codes 55100 to
    /// 56302.
    /// </summary>
    public static readonly SubSector HOTELS_AND_SIMILAR_ACCOMMODATION = new SubSector(502, "Hotels and similar accommodation", 55100, 9);

    public static readonly SubSector HOLIDAY_CENTRES_AND_VILLAGES = new SubSector(503, "Holiday centres and villages", 55201, 9);

    public static readonly SubSector YOUTH_HOSTELS = new SubSector(504, "Youth hostels", 55202, 9);

    public static readonly SubSector OTHER_HOLIDAY_AND_OTHER_COLLECTIVE_ACCOMMODATION = new SubSector(505, "Other holiday and other collective accommodation", 55209, 9);

    public static readonly SubSector RECREATIONAL_VEHICLE_PARKS_TRAILER_PARKS_AND_CAMPING_GROUNDS =
        new SubSector(506, "Recreational vehicle parks trailer parks and camping grounds", 55300, 9);

    public static readonly SubSector OTHER_ACCOMMODATION = new SubSector(507, "Other accommodation", 55900, 9);

    public static readonly SubSector LICENCED_RESTAURANTS = new SubSector(508, "Licenced restaurants", 56101, 9);

    public static readonly SubSector UNLICENCED_RESTAURANTS_AND_CAFES = new SubSector(509, "Unlicenced restaurants and cafes", 56102, 9);

    public static readonly SubSector TAKE_AWAY_FOOD_SHOPS_AND_MOBILE_FOOD_STANDS = new SubSector(510, "Take-away food shops and mobile food stands", 56103, 9);

    public static readonly SubSector EVENT_CATERING_ACTIVITIES = new SubSector(511, "Event catering activities", 56210, 9);

    public static readonly SubSector OTHER_FOOD_SERVICES = new SubSector(512, "Other food services", 56290, 9);

    public static readonly SubSector LICENCED_CLUBS = new SubSector(513, "Licenced clubs", 56301, 9);

    public static readonly SubSector PUBLIC_HOUSES_AND_BARS = new SubSector(514, "Public houses and bars", 56302, 9);

    /// <summary>
    /// Value 515 is skipped. The `SectorId` 10 run covers values 516 to 547 and codes 58110 to
    /// 63990.
    /// </summary>
    public static readonly SubSector BOOK_PUBLISHING = new SubSector(516, "Book publishing", 58110, 10);

    public static readonly SubSector PUBLISHING_OF_DIRECTORIES_AND_MAILING_LISTS = new SubSector(517, "Publishing of directories and mailing lists", 58120, 10);

    public static readonly SubSector PUBLISHING_OF_NEWSPAPERS = new SubSector(518, "Publishing of newspapers", 58130, 10);

    public static readonly SubSector PUBLISHING_OF_LEARNED_JOURNALS = new SubSector(519, "Publishing of learned journals", 58141, 10);

    public static readonly SubSector PUBLISHING_OF_CONSUMER_AND_BUSINESS_JOURNALS_AND_PERIODICALS = new SubSector(520, "Publishing of consumer and business journals and periodicals", 58142, 10);

    public static readonly SubSector OTHER_PUBLISHING_ACTIVITIES = new SubSector(521, "Other publishing activities", 58190, 10);

    public static readonly SubSector PUBLISHING_OF_COMPUTER_GAMES = new SubSector(522, "Publishing of computer games", 58210, 10);

    public static readonly SubSector OTHER_SOFTWARE_PUBLISHING = new SubSector(523, "Other software publishing", 58290, 10);

    public static readonly SubSector MOTION_PICTURE_PRODUCTION_ACTIVITIES = new SubSector(524, "Motion picture production activities", 59111, 10);

    public static readonly SubSector VIDEO_PRODUCTION_ACTIVITIES = new SubSector(525, "Video production activities", 59112, 10);

    public static readonly SubSector TELEVISION_PROGRAMME_PRODUCTION_ACTIVITIES = new SubSector(526, "Television programme production activities", 59113, 10);

    public static readonly SubSector MOTION_PICTURE_VIDEO_AND_TELEVISION_PROGRAMME_POST_PRODUCTION_ACTIVITIES =
        new SubSector(527, "Motion picture video and television programme post-production activities", 59120, 10);

    public static readonly SubSector MOTION_PICTURE_DISTRIBUTION_ACTIVITIES = new SubSector(528, "Motion picture distribution activities", 59131, 10);

    public static readonly SubSector VIDEO_DISTRIBUTION_ACTIVITIES = new SubSector(529, "Video distribution activities", 59132, 10);

    public static readonly SubSector TELEVISION_PROGRAMME_DISTRIBUTION_ACTIVITIES = new SubSector(530, "Television programme distribution activities", 59133, 10);

    public static readonly SubSector MOTION_PICTURE_PROJECTION_ACTIVITIES = new SubSector(531, "Motion picture projection activities", 59140, 10);

    public static readonly SubSector SOUND_RECORDING_AND_MUSIC_PUBLISHING_ACTIVITIES = new SubSector(532, "Sound recording and music publishing activities", 59200, 10);

    public static readonly SubSector RADIO_BROADCASTING = new SubSector(533, "Radio broadcasting", 60100, 10);

    public static readonly SubSector TELEVISION_PROGRAMMING_AND_BROADCASTING_ACTIVITIES = new SubSector(534, "Television programming and broadcasting activities", 60200, 10);

    public static readonly SubSector WIRED_TELECOMMUNICATIONS_ACTIVITIES = new SubSector(535, "Wired telecommunications activities", 61100, 10);

    public static readonly SubSector WIRELESS_TELECOMMUNICATIONS_ACTIVITIES = new SubSector(536, "Wireless telecommunications activities", 61200, 10);

    public static readonly SubSector SATELLITE_TELECOMMUNICATIONS_ACTIVITIES = new SubSector(537, "Satellite telecommunications activities", 61300, 10);

    public static readonly SubSector OTHER_TELECOMMUNICATIONS_ACTIVITIES = new SubSector(538, "Other telecommunications activities", 61900, 10);

    public static readonly SubSector READY_MADE_INTERACTIVE_LEISURE_AND_ENTERTAINMENT_SOFTWARE_DEVELOPMENT =
        new SubSector(539, "Ready-made interactive leisure and entertainment software development", 62011, 10);

    public static readonly SubSector BUSINESS_AND_DOMESTIC_SOFTWARE_DEVELOPMENT = new SubSector(540, "Business and domestic software development", 62012, 10);

    public static readonly SubSector INFORMATION_TECHNOLOGY_CONSULTANCY_ACTIVITIES = new SubSector(541, "Information technology consultancy activities", 62020, 10);

    public static readonly SubSector COMPUTER_FACILITIES_MANAGEMENT_ACTIVITIES = new SubSector(542, "Computer facilities management activities", 62030, 10);

    public static readonly SubSector OTHER_INFORMATION_TECHNOLOGY_SERVICE_ACTIVITIES = new SubSector(543, "Other information technology service activities", 62090, 10);

    public static readonly SubSector DATA_PROCESSING_HOSTING_AND_RELATED_ACTIVITIES = new SubSector(544, "Data processing hosting and related activities", 63110, 10);

    public static readonly SubSector WEB_PORTALS = new SubSector(545, "Web portals", 63120, 10);

    public static readonly SubSector NEWS_AGENCY_ACTIVITIES = new SubSector(546, "News agency activities", 63910, 10);

    public static readonly SubSector OTHER_INFORMATION_SERVICE_ACTIVITIES_N_E_C = new SubSector(547, "Other information service activities n.e.c.", 63990, 10);

    /// <summary>
    /// Value 548 is skipped. The `SectorId` 11 run covers values 549 to 582 and codes 64110 to
    /// 66300.
    /// </summary>
    public static readonly SubSector CENTRAL_BANKING = new SubSector(549, "Central banking", 64110, 11);

    public static readonly SubSector BANKS = new SubSector(550, "Banks", 64191, 11);

    public static readonly SubSector BUILDING_SOCIETIES = new SubSector(551, "Building societies", 64192, 11);

    public static readonly SubSector ACTIVITIES_OF_AGRICULTURAL_HOLDING_COMPANIES = new SubSector(552, "Activities of agricultural holding companies", 64201, 11);

    public static readonly SubSector ACTIVITIES_OF_PRODUCTION_HOLDING_COMPANIES = new SubSector(553, "Activities of production holding companies", 64202, 11);

    public static readonly SubSector ACTIVITIES_OF_CONSTRUCTION_HOLDING_COMPANIES = new SubSector(554, "Activities of construction holding companies", 64203, 11);

    public static readonly SubSector ACTIVITIES_OF_DISTRIBUTION_HOLDING_COMPANIES = new SubSector(555, "Activities of distribution holding companies", 64204, 11);

    public static readonly SubSector ACTIVITIES_OF_FINANCIAL_SERVICES_HOLDING_COMPANIES =
        new SubSector(556, "Activities of financial services holding companies", 64205, 11);

    public static readonly SubSector ACTIVITIES_OF_OTHER_HOLDING_COMPANIES_N_E_C = new SubSector(557, "Activities of other holding companies n.e.c.", 64209, 11);

    public static readonly SubSector ACTIVITIES_OF_INVESTMENT_TRUSTS = new SubSector(558, "Activities of investment trusts", 64301, 11);

    public static readonly SubSector ACTIVITIES_OF_UNIT_TRUSTS = new SubSector(559, "Activities of unit trusts", 64302, 11);

    public static readonly SubSector ACTIVITIES_OF_VENTURE_AND_DEVELOPMENT_CAPITAL_COMPANIES =
        new SubSector(560, "Activities of venture and development capital companies", 64303, 11);

    public static readonly SubSector ACTIVITIES_OF_OPEN_ENDED_INVESTMENT_COMPANIES = new SubSector(561, "Activities of open-ended investment companies", 64304, 11);

    public static readonly SubSector ACTIVITIES_OF_PROPERTY_UNIT_TRUSTS = new SubSector(562, "Activities of property unit trusts", 64305, 11);

    public static readonly SubSector ACTIVITIES_OF_REAL_ESTATE_INVESTMENT_TRUSTS = new SubSector(563, "Activities of real estate investment trusts", 64306, 11);

    public static readonly SubSector FINANCIAL_LEASING = new SubSector(564, "Financial leasing", 64910, 11);

    public static readonly SubSector CREDIT_GRANTING_BY_NON_DEPOSIT_TAKING_FINANCE_HOUSES_AND_OTHER_SPECIALIST_CONSUMER_CREDIT_GRANTORS =
        new SubSector(565, "Credit granting by non-deposit taking finance houses and other specialist consumer credit grantors", 64921, 11);

    public static readonly SubSector ACTIVITIES_OF_MORTGAGE_FINANCE_COMPANIES = new SubSector(566, "Activities of mortgage finance companies", 64922, 11);

    public static readonly SubSector OTHER_CREDIT_GRANTING_N_E_C = new SubSector(567, "Other credit granting n.e.c.", 64929, 11);

    public static readonly SubSector SECURITY_DEALING_ON_OWN_ACCOUNT = new SubSector(568, "Security dealing on own account", 64991, 11);

    public static readonly SubSector FACTORING = new SubSector(569, "Factoring", 64992, 11);

    /// <summary>
    /// The display name here is written out in full, while nearby entries use the "n.e.c."
    /// abbreviation. A search on that abbreviation alone would miss this entry.
    /// </summary>
    public static readonly SubSector FINANCIAL_INTERMEDIATION_NOT_ELSEWHERE_CLASSIFIED = new SubSector(570, "Financial intermediation not elsewhere classified", 64999, 11);

    public static readonly SubSector LIFE_INSURANCE = new SubSector(571, "Life insurance", 65110, 11);

    public static readonly SubSector NON_LIFE_INSURANCE = new SubSector(572, "Non-life insurance", 65120, 11);

    public static readonly SubSector LIFE_REINSURANCE = new SubSector(573, "Life reinsurance", 65201, 11);

    public static readonly SubSector NON_LIFE_REINSURANCE = new SubSector(574, "Non-life reinsurance", 65202, 11);

    public static readonly SubSector PENSION_FUNDING = new SubSector(575, "Pension funding", 65300, 11);

    public static readonly SubSector ADMINISTRATION_OF_FINANCIAL_MARKETS = new SubSector(576, "Administration of financial markets", 66110, 11);

    public static readonly SubSector SECURITY_AND_COMMODITY_CONTRACTS_DEALING_ACTIVITIES = new SubSector(577, "Security and commodity contracts dealing activities", 66120, 11);

    public static readonly SubSector ACTIVITIES_AUXILIARY_TO_FINANCIAL_INTERMEDIATION_N_E_C =
        new SubSector(578, "Activities auxiliary to financial intermediation n.e.c.", 66190, 11);

    public static readonly SubSector RISK_AND_DAMAGE_EVALUATION = new SubSector(579, "Risk and damage evaluation", 66210, 11);

    public static readonly SubSector ACTIVITIES_OF_INSURANCE_AGENTS_AND_BROKERS = new SubSector(580, "Activities of insurance agents and brokers", 66220, 11);

    public static readonly SubSector OTHER_ACTIVITIES_AUXILIARY_TO_INSURANCE_AND_PENSION_FUNDING =
        new SubSector(581, "Other activities auxiliary to insurance and pension funding", 66290, 11);

    public static readonly SubSector FUND_MANAGEMENT_ACTIVITIES = new SubSector(582, "Fund management activities", 66300, 11);

    /// <summary>
    /// Value 583 is skipped. The `SectorId` 12 run is short, covering values 584 to 589 and codes
    /// 68100 to 68320.
    /// </summary>
    public static readonly SubSector BUYING_AND_SELLING_OF_OWN_REAL_ESTATE = new SubSector(584, "Buying and selling of own real estate", 68100, 12);

    public static readonly SubSector RENTING_AND_OPERATING_OF_HOUSING_ASSOCIATION_REAL_ESTATE =
        new SubSector(585, "Renting and operating of Housing Association real estate", 68201, 12);

    public static readonly SubSector LETTING_AND_OPERATING_OF_CONFERENCE_AND_EXHIBITION_CENTRES =
        new SubSector(586, "Letting and operating of conference and exhibition centres", 68202, 12);

    public static readonly SubSector OTHER_LETTING_AND_OPERATING_OF_OWN_OR_LEASED_REAL_ESTATE =
        new SubSector(587, "Other letting and operating of own or leased real estate", 68209, 12);

    public static readonly SubSector REAL_ESTATE_AGENCIES = new SubSector(588, "Real estate agencies", 68310, 12);

    public static readonly SubSector MANAGEMENT_OF_REAL_ESTATE_ON_A_FEE_OR_CONTRACT_BASIS = new SubSector(589, "Management of real estate on a fee or contract basis", 68320, 12);

    /// <summary>
    /// Value 590 is skipped. The `SectorId` 13 run covers values 591 to 623 and codes 69101 to
    /// 75000.
    /// </summary>
    public static readonly SubSector BARRISTERS_AT_LAW = new SubSector(591, "Barristers at law", 69101, 13);

    public static readonly SubSector SOLICITORS = new SubSector(592, "Solicitors", 69102, 13);

    public static readonly SubSector ACTIVITIES_OF_PATENT_AND_COPYRIGHT_AGENTS_OTHER_LEGAL_ACTIVITIES_N_E_C =
        new SubSector(593, "Activities of patent and copyright agents; other legal activities n.e.c.", 69109, 13);

    public static readonly SubSector ACCOUNTING_AND_AUDITING_ACTIVITIES = new SubSector(594, "Accounting and auditing activities", 69201, 13);

    public static readonly SubSector BOOKKEEPING_ACTIVITIES = new SubSector(595, "Bookkeeping activities", 69202, 13);

    public static readonly SubSector TAX_CONSULTANCY = new SubSector(596, "Tax consultancy", 69203, 13);

    public static readonly SubSector ACTIVITIES_OF_HEAD_OFFICES = new SubSector(597, "Activities of head offices", 70100, 13);

    public static readonly SubSector PUBLIC_RELATIONS_AND_COMMUNICATIONS_ACTIVITIES = new SubSector(598, "Public relations and communications activities", 70210, 13);

    public static readonly SubSector FINANCIAL_MANAGEMENT = new SubSector(599, "Financial management", 70221, 13);

    public static readonly SubSector MANAGEMENT_CONSULTANCY_ACTIVITIES_OTHER_THAN_FINANCIAL_MANAGEMENT =
        new SubSector(600, "Management consultancy activities other than financial management", 70229, 13);

    public static readonly SubSector ARCHITECTURAL_ACTIVITIES = new SubSector(601, "Architectural activities", 71111, 13);

    public static readonly SubSector URBAN_PLANNING_AND_LANDSCAPE_ARCHITECTURAL_ACTIVITIES = new SubSector(602, "Urban planning and landscape architectural activities", 71112, 13);

    public static readonly SubSector ENGINEERING_DESIGN_ACTIVITIES_FOR_INDUSTRIAL_PROCESS_AND_PRODUCTION =
        new SubSector(603, "Engineering design activities for industrial process and production", 71121, 13);

    public static readonly SubSector ENGINEERING_RELATED_SCIENTIFIC_AND_TECHNICAL_CONSULTING_ACTIVITIES =
        new SubSector(604, "Engineering related scientific and technical consulting activities", 71122, 13);

    public static readonly SubSector OTHER_ENGINEERING_ACTIVITIES = new SubSector(605, "Other engineering activities", 71129, 13);

    public static readonly SubSector TECHNICAL_TESTING_AND_ANALYSIS = new SubSector(606, "Technical testing and analysis", 71200, 13);

    public static readonly SubSector RESEARCH_AND_EXPERIMENTAL_DEVELOPMENT_ON_BIOTECHNOLOGY = new SubSector(607, "Research and experimental development on biotechnology", 72110, 13);

    public static readonly SubSector OTHER_RESEARCH_AND_EXPERIMENTAL_DEVELOPMENT_ON_NATURAL_SCIENCES_AND_ENGINEERING =
        new SubSector(608, "Other research and experimental development on natural sciences and engineering", 72190, 13);

    public static readonly SubSector RESEARCH_AND_EXPERIMENTAL_DEVELOPMENT_ON_SOCIAL_SCIENCES_AND_HUMANITIES =
        new SubSector(609, "Research and experimental development on social sciences and humanities", 72200, 13);

    public static readonly SubSector ADVERTISING_AGENCIES = new SubSector(610, "Advertising agencies", 73110, 13);

    public static readonly SubSector MEDIA_REPRESENTATION_SERVICES = new SubSector(611, "Media representation services", 73120, 13);

    public static readonly SubSector MARKET_RESEARCH_AND_PUBLIC_OPINION_POLLING = new SubSector(612, "Market research and public opinion polling", 73200, 13);

    /// <summary>
    /// This display name starts in lower case. `Name` is passed to the base exactly as written, so
    /// it is displayed and compared that way.
    /// </summary>
    public static readonly SubSector SPECIALISED_DESIGN_ACTIVITIES = new SubSector(613, "specialised design activities", 74100, 13);

    public static readonly SubSector PORTRAIT_PHOTOGRAPHIC_ACTIVITIES = new SubSector(614, "Portrait photographic activities", 74201, 13);

    public static readonly SubSector OTHER_SPECIALIST_PHOTOGRAPHY = new SubSector(615, "Other specialist photography", 74202, 13);

    public static readonly SubSector FILM_PROCESSING = new SubSector(616, "Film processing", 74203, 13);

    public static readonly SubSector PHOTOGRAPHIC_ACTIVITIES_NOT_ELSEWHERE_CLASSIFIED = new SubSector(617, "Photographic activities not elsewhere classified", 74209, 13);

    public static readonly SubSector TRANSLATION_AND_INTERPRETATION_ACTIVITIES = new SubSector(618, "Translation and interpretation activities", 74300, 13);

    public static readonly SubSector ENVIRONMENTAL_CONSULTING_ACTIVITIES = new SubSector(619, "Environmental consulting activities", 74901, 13);

    public static readonly SubSector QUANTITY_SURVEYING_ACTIVITIES = new SubSector(620, "Quantity surveying activities", 74902, 13);

    public static readonly SubSector OTHER_PROFESSIONAL_SCIENTIFIC_AND_TECHNICAL_ACTIVITIES_N_E_C =
        new SubSector(621, "Other professional scientific and technical activities n.e.c.", 74909, 13);

    /// <summary>
    /// Code 74990 falls between 74909 and 75000, which keeps the codes rising in declaration order.
    /// </summary>
    public static readonly SubSector NON_TRADING_COMPANY = new SubSector(622, "Non-trading company", 74990, 13);

    public static readonly SubSector VETERINARY_ACTIVITIES = new SubSector(623, "Veterinary activities", 75000, 13);

    /// <summary>
    /// Value 624 is skipped. The `SectorId` 14 run covers values 625 to 668 and codes 77110 to
    /// 82990.
    /// </summary>
    public static readonly SubSector RENTING_AND_LEASING_OF_CARS_AND_LIGHT_MOTOR_VEHICLES = new SubSector(625, "Renting and leasing of cars and light motor vehicles", 77110, 14);

    public static readonly SubSector RENTING_AND_LEASING_OF_TRUCKS_AND_OTHER_HEAVY_VEHICLES = new SubSector(626, "Renting and leasing of trucks and other heavy vehicles", 77120, 14);

    public static readonly SubSector RENTING_AND_LEASING_OF_RECREATIONAL_AND_SPORTS_GOODS = new SubSector(627, "Renting and leasing of recreational and sports goods", 77210, 14);

    public static readonly SubSector RENTING_OF_VIDEO_TAPES_AND_DISKS = new SubSector(628, "Renting of video tapes and disks", 77220, 14);

    public static readonly SubSector RENTING_AND_LEASING_OF_MEDIA_ENTERTAINMENT_EQUIPMENT = new SubSector(629, "Renting and leasing of media entertainment equipment", 77291, 14);

    public static readonly SubSector RENTING_AND_LEASING_OF_OTHER_PERSONAL_AND_HOUSEHOLD_GOODS = new SubSector(630, "Renting and leasing of other personal and household goods", 77299, 14);

    public static readonly SubSector RENTING_AND_LEASING_OF_AGRICULTURAL_MACHINERY_AND_EQUIPMENT =
        new SubSector(631, "Renting and leasing of agricultural machinery and equipment", 77310, 14);

    public static readonly SubSector RENTING_AND_LEASING_OF_CONSTRUCTION_AND_CIVIL_ENGINEERING_MACHINERY_AND_EQUIPMENT =
        new SubSector(632, "Renting and leasing of construction and civil engineering machinery and equipment", 77320, 14);

    public static readonly SubSector RENTING_AND_LEASING_OF_OFFICE_MACHINERY_AND_EQUIPMENT_INCLUDING_COMPUTERS =
        new SubSector(633, "Renting and leasing of office machinery and equipment (including computers)", 77330, 14);

    public static readonly SubSector RENTING_AND_LEASING_OF_PASSENGER_WATER_TRANSPORT_EQUIPMENT =
        new SubSector(634, "Renting and leasing of passenger water transport equipment", 77341, 14);

    public static readonly SubSector RENTING_AND_LEASING_OF_FREIGHT_WATER_TRANSPORT_EQUIPMENT =
        new SubSector(635, "Renting and leasing of freight water transport equipment", 77342, 14);

    public static readonly SubSector RENTING_AND_LEASING_OF_AIR_PASSENGER_TRANSPORT_EQUIPMENT = new SubSector(636, "Renting and leasing of air passenger transport equipment", 77351, 14);

    public static readonly SubSector RENTING_AND_LEASING_OF_FREIGHT_AIR_TRANSPORT_EQUIPMENT = new SubSector(637, "Renting and leasing of freight air transport equipment", 77352, 14);

    public static readonly SubSector RENTING_AND_LEASING_OF_OTHER_MACHINERY_EQUIPMENT_AND_TANGIBLE_GOODS_N_E_C =
        new SubSector(638, "Renting and leasing of other machinery equipment and tangible goods n.e.c.", 77390, 14);

    public static readonly SubSector LEASING_OF_INTELLECTUAL_PROPERTY_AND_SIMILAR_PRODUCTS_EXCEPT_COPYRIGHT_WORKS =
        new SubSector(639, "Leasing of intellectual property and similar products except copyright works", 77400, 14);

    public static readonly SubSector MOTION_PICTURE_TELEVISION_AND_OTHER_THEATRICAL_CASTING_ACTIVITIES =
        new SubSector(640, "Motion picture television and other theatrical casting activities", 78101, 14);

    public static readonly SubSector OTHER_ACTIVITIES_OF_EMPLOYMENT_PLACEMENT_AGENCIES = new SubSector(641, "Other activities of employment placement agencies", 78109, 14);

    public static readonly SubSector TEMPORARY_EMPLOYMENT_AGENCY_ACTIVITIES = new SubSector(642, "Temporary employment agency activities", 78200, 14);

    public static readonly SubSector HUMAN_RESOURCES_PROVISION_AND_MANAGEMENT_OF_HUMAN_RESOURCES_FUNCTIONS =
        new SubSector(643, "Human resources provision and management of human resources functions", 78300, 14);

    public static readonly SubSector TRAVEL_AGENCY_ACTIVITIES = new SubSector(644, "Travel agency activities", 79110, 14);

    public static readonly SubSector TOUR_OPERATOR_ACTIVITIES = new SubSector(645, "Tour operator activities", 79120, 14);

    public static readonly SubSector ACTIVITIES_OF_TOURIST_GUIDES = new SubSector(646, "Activities of tourist guides", 79901, 14);

    public static readonly SubSector OTHER_RESERVATION_SERVICE_ACTIVITIES_N_E_C = new SubSector(647, "Other reservation service activities n.e.c.", 79909, 14);

    public static readonly SubSector PRIVATE_SECURITY_ACTIVITIES = new SubSector(648, "Private security activities", 80100, 14);

    public static readonly SubSector SECURITY_SYSTEMS_SERVICE_ACTIVITIES = new SubSector(649, "Security systems service activities", 80200, 14);

    public static readonly SubSector INVESTIGATION_ACTIVITIES = new SubSector(650, "Investigation activities", 80300, 14);

    public static readonly SubSector COMBINED_FACILITIES_SUPPORT_ACTIVITIES = new SubSector(651, "Combined facilities support activities", 81100, 14);

    public static readonly SubSector GENERAL_CLEANING_OF_BUILDINGS = new SubSector(652, "General cleaning of buildings", 81210, 14);

    public static readonly SubSector WINDOW_CLEANING_SERVICES = new SubSector(653, "Window cleaning services", 81221, 14);

    public static readonly SubSector SPECIALISED_CLEANING_SERVICES = new SubSector(654, "Specialised cleaning services", 81222, 14);

    public static readonly SubSector FURNACE_AND_CHIMNEY_CLEANING_SERVICES = new SubSector(655, "Furnace and chimney cleaning services", 81223, 14);

    public static readonly SubSector OTHER_BUILDING_AND_INDUSTRIAL_CLEANING_ACTIVITIES = new SubSector(656, "Other building and industrial cleaning activities", 81229, 14);

    public static readonly SubSector DISINFECTING_AND_EXTERMINATING_SERVICES = new SubSector(657, "Disinfecting and exterminating services", 81291, 14);

    public static readonly SubSector OTHER_CLEANING_SERVICES = new SubSector(658, "Other cleaning services", 81299, 14);

    public static readonly SubSector LANDSCAPE_SERVICE_ACTIVITIES = new SubSector(659, "Landscape service activities", 81300, 14);

    public static readonly SubSector COMBINED_OFFICE_ADMINISTRATIVE_SERVICE_ACTIVITIES = new SubSector(660, "Combined office administrative service activities", 82110, 14);

    public static readonly SubSector PHOTOCOPYING_DOCUMENT_PREPARATION_AND_OTHER_SPECIALISED_OFFICE_SUPPORT_ACTIVITIES =
        new SubSector(661, "Photocopying document preparation and other specialised office support activities", 82190, 14);

    public static readonly SubSector ACTIVITIES_OF_CALL_CENTRES = new SubSector(662, "Activities of call centres", 82200, 14);

    public static readonly SubSector ACTIVITIES_OF_EXHIBITION_AND_FAIR_ORGANISERS = new SubSector(663, "Activities of exhibition and fair organisers", 82301, 14);

    public static readonly SubSector ACTIVITIES_OF_CONFERENCE_ORGANISERS = new SubSector(664, "Activities of conference organisers", 82302, 14);

    public static readonly SubSector ACTIVITIES_OF_COLLECTION_AGENCIES = new SubSector(665, "Activities of collection agencies", 82911, 14);

    public static readonly SubSector ACTIVITIES_OF_CREDIT_BUREAUS = new SubSector(666, "Activities of credit bureaus", 82912, 14);

    public static readonly SubSector PACKAGING_ACTIVITIES = new SubSector(667, "Packaging activities", 82920, 14);

    public static readonly SubSector OTHER_BUSINESS_SUPPORT_SERVICE_ACTIVITIES_N_E_C =
        new SubSector(668, "Other business support service activities n.e.c.", 82990, 14);

    /// <summary>
    /// Value 669 is skipped. The `SectorId` 15 run covers values 670 to 678 and codes 84110 to
    /// 84300.
    /// </summary>
    public static readonly SubSector GENERAL_PUBLIC_ADMINISTRATION_ACTIVITIES = new SubSector(670, "General public administration activities", 84110, 15);

    public static readonly SubSector REGULATION_OF_HEALTH_CARE_EDUCATION_CULTURAL_AND_OTHER_SOCIAL_SERVICES_NOT_INCL_SOCIAL_SECURITY =
        new SubSector(671, "Regulation of health care education cultural and other social services not incl. social security", 84120, 15);

    public static readonly SubSector REGULATION_OF_AND_CONTRIBUTION_TO_MORE_EFFICIENT_OPERATION_OF_BUSINESSES =
        new SubSector(672, "Regulation of and contribution to more efficient operation of businesses", 84130, 15);

    public static readonly SubSector FOREIGN_AFFAIRS = new SubSector(673, "Foreign affairs", 84210, 15);

    public static readonly SubSector DEFENCE_ACTIVITIES = new SubSector(674, "Defence activities", 84220, 15);

    public static readonly SubSector JUSTICE_AND_JUDICIAL_ACTIVITIES = new SubSector(675, "Justice and judicial activities", 84230, 15);

    public static readonly SubSector PUBLIC_ORDER_AND_SAFETY_ACTIVITIES = new SubSector(676, "Public order and safety activities", 84240, 15);

    public static readonly SubSector FIRE_SERVICE_ACTIVITIES = new SubSector(677, "Fire service activities", 84250, 15);

    public static readonly SubSector COMPULSORY_SOCIAL_SECURITY_ACTIVITIES = new SubSector(678, "Compulsory social security activities", 84300, 15);

    /// <summary>
    /// Value 679 is skipped. The `SectorId` 16 run covers values 680 to 691 and codes 85100 to
    /// 85600.
    /// </summary>
    public static readonly SubSector PRE_PRIMARY_EDUCATION = new SubSector(680, "Pre-primary education", 85100, 16);

    public static readonly SubSector PRIMARY_EDUCATION = new SubSector(681, "Primary education", 85200, 16);

    public static readonly SubSector GENERAL_SECONDARY_EDUCATION = new SubSector(682, "General secondary education", 85310, 16);

    public static readonly SubSector TECHNICAL_AND_VOCATIONAL_SECONDARY_EDUCATION = new SubSector(683, "Technical and vocational secondary education", 85320, 16);

    public static readonly SubSector POST_SECONDARY_NON_TERTIARY_EDUCATION = new SubSector(684, "Post-secondary non-tertiary education", 85410, 16);

    public static readonly SubSector FIRST_DEGREE_LEVEL_HIGHER_EDUCATION = new SubSector(685, "First-degree level higher education", 85421, 16);

    public static readonly SubSector POST_GRADUATE_LEVEL_HIGHER_EDUCATION = new SubSector(686, "Post-graduate level higher education", 85422, 16);

    public static readonly SubSector SPORTS_AND_RECREATION_EDUCATION = new SubSector(687, "Sports and recreation education", 85510, 16);

    public static readonly SubSector CULTURAL_EDUCATION = new SubSector(688, "Cultural education", 85520, 16);

    public static readonly SubSector DRIVING_SCHOOL_ACTIVITIES = new SubSector(689, "Driving school activities", 85530, 16);

    public static readonly SubSector OTHER_EDUCATION_N_E_C = new SubSector(690, "Other education n.e.c.", 85590, 16);

    public static readonly SubSector EDUCATIONAL_SUPPORT_SERVICES = new SubSector(691, "Educational support services", 85600, 16);

    /// <summary>
    /// Value 692 is skipped. The `SectorId` 17 run covers values 693 to 705 and codes 86101 to
    /// 88990.
    /// </summary>
    public static readonly SubSector HOSPITAL_ACTIVITIES = new SubSector(693, "Hospital activities", 86101, 17);

    public static readonly SubSector MEDICAL_NURSING_HOME_ACTIVITIES = new SubSector(694, "Medical nursing home activities", 86102, 17);

    public static readonly SubSector GENERAL_MEDICAL_PRACTICE_ACTIVITIES = new SubSector(695, "General medical practice activities", 86210, 17);

    public static readonly SubSector SPECIALISTS_MEDICAL_PRACTICE_ACTIVITIES = new SubSector(696, "Specialists medical practice activities", 86220, 17);

    public static readonly SubSector DENTAL_PRACTICE_ACTIVITIES = new SubSector(697, "Dental practice activities", 86230, 17);

    public static readonly SubSector OTHER_HUMAN_HEALTH_ACTIVITIES = new SubSector(698, "Other human health activities", 86900, 17);

    public static readonly SubSector RESIDENTIAL_NURSING_CARE_FACILITIES = new SubSector(699, "Residential nursing care facilities", 87100, 17);

    public static readonly SubSector RESIDENTIAL_CARE_ACTIVITIES_FOR_LEARNING_DIFFICULTIES_MENTAL_HEALTH_AND_SUBSTANCE_ABUSE =
        new SubSector(700, "Residential care activities for learning difficulties mental health and substance abuse", 87200, 17);

    public static readonly SubSector RESIDENTIAL_CARE_ACTIVITIES_FOR_THE_ELDERLY_AND_DISABLED =
        new SubSector(701, "Residential care activities for the elderly and disabled", 87300, 17);

    public static readonly SubSector OTHER_RESIDENTIAL_CARE_ACTIVITIES_N_E_C = new SubSector(702, "Other residential care activities n.e.c.", 87900, 17);

    public static readonly SubSector SOCIAL_WORK_ACTIVITIES_WITHOUT_ACCOMMODATION_FOR_THE_ELDERLY_AND_DISABLED =
        new SubSector(703, "Social work activities without accommodation for the elderly and disabled", 88100, 17);

    public static readonly SubSector CHILD_DAY_CARE_ACTIVITIES = new SubSector(704, "Child day-care activities", 88910, 17);

    public static readonly SubSector OTHER_SOCIAL_WORK_ACTIVITIES_WITHOUT_ACCOMMODATION_N_E_C =
        new SubSector(705, "Other social work activities without accommodation n.e.c.", 88990, 17);

    /// <summary>
    /// Value 706 is skipped. The `SectorId` 18 run covers values 707 to 723 and codes 90010 to
    /// 93290.
    /// </summary>
    public static readonly SubSector PERFORMING_ARTS = new SubSector(707, "Performing arts", 90010, 18);

    public static readonly SubSector SUPPORT_ACTIVITIES_TO_PERFORMING_ARTS = new SubSector(708, "Support activities to performing arts", 90020, 18);

    public static readonly SubSector ARTISTIC_CREATION = new SubSector(709, "Artistic creation", 90030, 18);

    public static readonly SubSector OPERATION_OF_ARTS_FACILITIES = new SubSector(710, "Operation of arts facilities", 90040, 18);

    public static readonly SubSector LIBRARY_ACTIVITIES = new SubSector(711, "Library activities", 91011, 18);

    public static readonly SubSector ARCHIVES_ACTIVITIES = new SubSector(712, "Archives activities", 91012, 18);

    public static readonly SubSector MUSEUMS_ACTIVITIES = new SubSector(713, "Museums activities", 91020, 18);

    public static readonly SubSector OPERATION_OF_HISTORICAL_SITES_AND_BUILDINGS_AND_SIMILAR_VISITOR_ATTRACTIONS =
        new SubSector(714, "Operation of historical sites and buildings and similar visitor attractions", 91030, 18);

    public static readonly SubSector BOTANICAL_AND_ZOOLOGICAL_GARDENS_AND_NATURE_RESERVES_ACTIVITIES =
        new SubSector(715, "Botanical and zoological gardens and nature reserves activities", 91040, 18);

    public static readonly SubSector GAMBLING_AND_BETTING_ACTIVITIES = new SubSector(716, "Gambling and betting activities", 92000, 18);

    public static readonly SubSector OPERATION_OF_SPORTS_FACILITIES = new SubSector(717, "Operation of sports facilities", 93110, 18);

    public static readonly SubSector ACTIVITIES_OF_SPORT_CLUBS = new SubSector(718, "Activities of sport clubs", 93120, 18);

    public static readonly SubSector FITNESS_FACILITIES = new SubSector(719, "Fitness facilities", 93130, 18);

    public static readonly SubSector ACTIVITIES_OF_RACEHORSE_OWNERS = new SubSector(720, "Activities of racehorse owners", 93191, 18);

    public static readonly SubSector OTHER_SPORTS_ACTIVITIES = new SubSector(721, "Other sports activities", 93199, 18);

    public static readonly SubSector ACTIVITIES_OF_AMUSEMENT_PARKS_AND_THEME_PARKS = new SubSector(722, "Activities of amusement parks and theme parks", 93210, 18);

    public static readonly SubSector OTHER_AMUSEMENT_AND_RECREATION_ACTIVITIES_N_E_C =
        new SubSector(723, "Other amusement and recreation activities n.e.c.", 93290, 18);

    /// <summary>
    /// Value 724 is skipped. The `SectorId` 19 run covers values 725 to 743 and codes 94110 to
    /// 96090.
    /// </summary>
    public static readonly SubSector ACTIVITIES_OF_BUSINESS_AND_EMPLOYERS_MEMBERSHIP_ORGANISATIONS =
        new SubSector(725, "Activities of business and employers membership organisations", 94110, 19);

    public static readonly SubSector ACTIVITIES_OF_PROFESSIONAL_MEMBERSHIP_ORGANISATIONS = new SubSector(726, "Activities of professional membership organisations", 94120, 19);

    public static readonly SubSector ACTIVITIES_OF_TRADE_UNIONS = new SubSector(727, "Activities of trade unions", 94200, 19);

    public static readonly SubSector ACTIVITIES_OF_RELIGIOUS_ORGANISATIONS = new SubSector(728, "Activities of religious organisations", 94910, 19);

    public static readonly SubSector ACTIVITIES_OF_POLITICAL_ORGANISATIONS = new SubSector(729, "Activities of political organisations", 94920, 19);

    public static readonly SubSector ACTIVITIES_OF_OTHER_MEMBERSHIP_ORGANISATIONS_N_E_C =
        new SubSector(730, "Activities of other membership organisations n.e.c.", 94990, 19);

    public static readonly SubSector REPAIR_OF_COMPUTERS_AND_PERIPHERAL_EQUIPMENT = new SubSector(731, "Repair of computers and peripheral equipment", 95110, 19);

    public static readonly SubSector REPAIR_OF_COMMUNICATION_EQUIPMENT = new SubSector(732, "Repair of communication equipment", 95120, 19);

    public static readonly SubSector REPAIR_OF_CONSUMER_ELECTRONICS = new SubSector(733, "Repair of consumer electronics", 95210, 19);

    public static readonly SubSector REPAIR_OF_HOUSEHOLD_APPLIANCES_AND_HOME_AND_GARDEN_EQUIPMENT =
        new SubSector(734, "Repair of household appliances and home and garden equipment", 95220, 19);

    public static readonly SubSector REPAIR_OF_FOOTWEAR_AND_LEATHER_GOODS = new SubSector(735, "Repair of footwear and leather goods", 95230, 19);

    public static readonly SubSector REPAIR_OF_FURNITURE_AND_HOME_FURNISHINGS = new SubSector(736, "Repair of furniture and home furnishings", 95240, 19);

    public static readonly SubSector REPAIR_OF_WATCHES_CLOCKS_AND_JEWELLERY = new SubSector(737, "Repair of watches clocks and jewellery", 95250, 19);

    public static readonly SubSector REPAIR_OF_PERSONAL_AND_HOUSEHOLD_GOODS_N_E_C = new SubSector(738, "Repair of personal and household goods n.e.c.", 95290, 19);

    /// <summary>
    /// The display name wraps "dry-" in parentheses, which the field name drops entirely.
    /// </summary>
    public static readonly SubSector WASHING_AND_DRY_CLEANING_OF_TEXTILE_AND_FUR_PRODUCTS =
        new SubSector(739, "Washing and (dry-)cleaning of textile and fur products", 96010, 19);

    public static readonly SubSector HAIRDRESSING_AND_OTHER_BEAUTY_TREATMENT = new SubSector(740, "Hairdressing and other beauty treatment", 96020, 19);

    public static readonly SubSector FUNERAL_AND_RELATED_ACTIVITIES = new SubSector(741, "Funeral and related activities", 96030, 19);

    public static readonly SubSector PHYSICAL_WELL_BEING_ACTIVITIES = new SubSector(742, "Physical well-being activities", 96040, 19);

    public static readonly SubSector OTHER_SERVICE_ACTIVITIES_N_E_C = new SubSector(743, "Other service activities n.e.c.", 96090, 19);

    /// <summary>
    /// Value 744 is skipped. The `SectorId` 20 run covers values 745 to 748 and codes 97000 to
    /// 98200.
    /// </summary>
    public static readonly SubSector ACTIVITIES_OF_HOUSEHOLDS_AS_EMPLOYERS_OF_DOMESTIC_PERSONNEL =
        new SubSector(745, "Activities of households as employers of domestic personnel", 97000, 20);

    public static readonly SubSector RESIDENTS_PROPERTY_MANAGEMENT = new SubSector(746, "Residents property management", 98000, 20);

    public static readonly SubSector UNDIFFERENTIATED_GOODS_PRODUCING_ACTIVITIES_OF_PRIVATE_HOUSEHOLDS_FOR_OWN_USE =
        new SubSector(747, "Undifferentiated goods-producing activities of private households for own use", 98100, 20);

    public static readonly SubSector UNDIFFERENTIATED_SERVICE_PRODUCING_ACTIVITIES_OF_PRIVATE_HOUSEHOLDS_FOR_OWN_USE =
        new SubSector(748, "Undifferentiated service-producing activities of private households for own use", 98200, 20);

    /// <summary>
    /// Value 749 is skipped. The `SectorId` 21 run has only values 750 and 751, with codes 99000
    /// and 99999.
    /// </summary>
    public static readonly SubSector ACTIVITIES_OF_EXTRATERRITORIAL_ORGANISATIONS_AND_BODIES =
        new SubSector(750, "Activities of extraterritorial organisations and bodies", 99000, 21);

    /// <summary>
    /// This is the last entry, holding the largest value (751) and the largest code (99999). Its
    /// `Sector` resolves through `FromValue&lt;Sector&gt;(21)`.
    /// </summary>
    public static readonly SubSector DORMANT_COMPANY = new SubSector(751, "Dormant Company", 99999, 21);
}
