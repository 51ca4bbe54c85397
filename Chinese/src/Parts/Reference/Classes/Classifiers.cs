/*
 * Holds two-language reference tables of Chinese classifiers (measure words) and builds one flat
 * text string from a chosen table. There are six sections: general noun classifiers, time units,
 * weights, lengths and distances, currency, and classifiers that count actions. Each section
 * exists as an English list and a French list of string arrays. The Rows1 to Rows6 properties read
 * App.Language on every access and return the French list when it equals Languages.French,
 * otherwise the English one. The constructor takes a section index from 0 to 5, reads the matching
 * Rows property once, and joins every cell of every row into Search. So the language in effect at
 * construction decides which text Search holds.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Chinese.Parts.Reference.Classes
{
	/// <summary>
	/// Every table and the Columns list are static, so all instances share one copy of the data; an
	/// instance differs only in the Search text its constructor builds. Most rows follow one
	/// layout. The first cell is the simplified character, with the traditional form in parentheses
	/// where it differs. The second is the pinyin with tone marks, followed by a tone-free spelling
	/// in parentheses. The third says what the classifier counts. The fourth lists example nouns or
	/// phrases and is often an empty string. Code that reads a row by cell position depends on this
	/// order.
	/// </summary>
	public class Classifiers : Reference
	{
		/// <summary>
		/// Static and mutable, so a single list is shared by every Classifiers instance and by any
		/// other code that reaches it through the class. An entry added anywhere is seen
		/// everywhere. It starts empty when the class is first initialised.
		/// </summary>
		public static List<string> Columns = new List<string>();
		
        /// <summary>
        /// The language test runs on every read and is not cached, so after App.Language changes,
        /// the next read returns the other list. Any language value other than Languages.French
        /// selects the English table. The property returns the static list object itself, so a
        /// caller that adds, removes or edits rows changes the shared table for all readers. The
        /// constructor reads this property when its index is 0.
        /// </summary>
        public static List<string[]> Rows1 { get { return App.Language == Languages.French ? RowsFrench1 : RowsEnglish1; } }
        /// <summary>
        /// Time-unit section, selected by index 1 in the constructor. It uses the same
        /// French-or-English rule as Rows1 and likewise hands out the shared list itself.
        /// </summary>
        public static List<string[]> Rows2 { get { return App.Language == Languages.French ? RowsFrench2 : RowsEnglish2; } }
        /// <summary>
        /// Weight-unit section, selected by index 2 in the constructor, using the same language
        /// rule as Rows1.
        /// </summary>
        public static List<string[]> Rows3 { get { return App.Language == Languages.French ? RowsFrench3 : RowsEnglish3; } }
        /// <summary>
        /// Length, distance and angle or temperature units, selected by index 3 in the constructor,
        /// using the same language rule as Rows1.
        /// </summary>
        public static List<string[]> Rows4 { get { return App.Language == Languages.French ? RowsFrench4 : RowsEnglish4; } }
        /// <summary>
        /// Currency units, selected by index 4 in the constructor. This is the only section getter
        /// written without a space before the colon; it behaves exactly like the others.
        /// </summary>
        public static List<string[]> Rows5 { get { return App.Language == Languages.French ? RowsFrench5: RowsEnglish5; } }
        /// <summary>
        /// Classifiers that count actions rather than things, selected by index 5 in the
        /// constructor. The language rule matches Rows1.
        /// </summary>
        public static List<string[]> Rows6 { get { return App.Language == Languages.French ? RowsFrench6 : RowsEnglish6; } }

        
        /// <summary>
        /// General noun classifiers, and by far the largest table, so the index-0 constructor path
        /// does the most string concatenation. The example cell often pairs an English noun with
        /// its Chinese word, as in "umbrella 伞". An empty example cell adds nothing to Search. The
        /// final row, 座, has an empty description but a filled example cell. readonly only stops
        /// the field from being pointed at another list; the list's rows and each array's cells can
        /// still be changed at run time.
        /// </summary>
        public static readonly List<string[]> RowsEnglish1 = new List<string[]>()
        {
            new string[] { "把", "bǎ (ba)", "\"handful\" — objects that can be held, relatively long and flat objects", "knife 刀, scissors, sword, key 钥匙, umbrella 伞, fan 扇子, spoon 勺子, fork, toothbrush, hammer, padlock, pair of scissors, pistol, rifle, chair 椅子, handful of rice 一把米, handful of sand 一把沙, bunch of flowers, handful of seeds, bunch of chopsticks, skeleton, fire, teapot 茶壶"},
            new string[] { "班", "bān (ban)", "scheduled services (trains, etc.), group of people, a class as in pupils", "" },
            new string[] { "包", "bāo (bao)", "packet, package, bundle", "sweets, cigarettes 烟, sugar 糖, cookies" },
            new string[] { "杯", "bēi (bei)", "\"cup\", \"glass\" — drinks/beverages", "tea 茶, wine, alcohol 酒, water 水, milk 牛奶, fruit juice 果汁, soda 汽水, Coca -cola 可口可乐" },
            new string[] { "本", "běn (ben)", "\"volume\" — bound print matter", "book 书, magazine 杂志, novel 小说, scripture 经文, dictionary 字典, notepad 笔记本, textbook 课本" },
            new string[] { "笔 (筆)", "bǐ (bi)", "strokes of characters; large quantities of money", "12 strokes 十二笔; a large quantity of money 一笔钱; a deal 一笔交易" },
            new string[] { "部", "bù (bu)", "machinery, vehicles; productions", "mobile phone, telephone, car 轿车, play 话剧, novel 小说, movie/film/motion picture 电影, opera 歌剧, literary work 著作" },
            new string[] { "册", "cè (ce)", "volumes of books", "" },
            new string[] { "层 (層)", "céng (ceng)", "\"floor\"/\"story\"; \"layer\"", "9 stories (in a building) 九层楼; layer of dust 一层灰, seven layer cake 七层蛋糕, coat of paint 一层油漆" },
            new string[] { "场 (場)", "chǎng (chang)", "short duration event; precipitation", "public spectacle, game, crisis, war, catastrophe, an illness 一场病, performance, play 戏; a rainfall/rain shower 一场雨, snowfall" },
            new string[] { "串", "chuàn (chuan)", "sets of numbers", "a cell phone/mobile number 一串手机号码" },
            new string[] { "床", "chuáng (chuang)", "\"bed\"", "blankets, sheets" },
            new string[] { "次", "cì (ci)", "\"time\" — opportunities, accidents", "" },
            new string[] { "出 (齣)", "chū (chu)", "acts in a play", "" },
            new string[] { "打", "dá (da)", "dozen", "pencils 铅笔, eggs 鸡蛋" },
            new string[] { "袋", "dài (dai)", "sackfuls, pouchfuls, bagfuls, pocketfuls", "sugar, flour 面粉, rice 大米" },
            new string[] { "道", "dào (dao)", "linear projections (light rays, etc.); order given by an authority figure, question, memo; course (of food); long crooked things (mountain ridge, flash of lightning)", "" },
            new string[] { "滴", "dī (di)", "\"droplet\" water, blood, other such fluids", "" },
            new string[] { "点 (點)", "diǎn (dian)", "ideas, suggestions; \"a bit\"/\"some\" (only with 一)", "a bit of work 一点点工作" },
            new string[] { "碟", "dié (die)", "saucer (soy sauce)", "" },
            new string[] { "顶 (頂)", "dǐng (ding)", "objects with protruding top, something to put over one's head", "hat 帽子, tent, mosquito net 蚊帐" },
            new string[] { "栋 (棟)", "dòng (dong)", "literally \"pillar\" (smaller building, house)", "" },
            new string[] { "堵", "dǔ (du)", "encompassing fixtures (wall without roof)", "" },
            new string[] { "段", "duàn (duan)", "\"adjoining length\" — cables, roadways, piece of chalk, part of a song", "" },
            new string[] { "对 (對)", "duì (dui)", "\"couple\", \"matched pair\" (for certain things) couplets", "a (married) couple 夫妇, earrings, vases 花瓶" },
            new string[] { "顿 (頓)", "dùn (dun)", "short duration actions", "a meal 一顿饭, conflict, beating, quarrel, scolding" },
            new string[] { "朵", "duǒ (duo)", "flower-like things", "a flower 一朵花, a cloud 一朵云彩, a mushroom 一朵木耳" },
            new string[] { "发", "fā (fa)", "\"round\"", "bullet, ammunition" },
            new string[] { "方", "fàng (fang)", "square things", "ink stone, bacon" },
            new string[] { "份", "fèn (fen)", "portions, multi-page documents", "serving of food, a newspaper 一份报, a job 一份工作" },
            new string[] { "封", "fēng (feng)", "things that can be sealed", "letter 信, mail, telegram 电报" },
            new string[] { "峰", "fēng", "humped animals", "camel" },
            new string[] { "幅", "fú (fu)", "picture-like objects", "photo, painting 画, drawing, banner 标语, work of art, picture, door poster 对联" },
            new string[] { "服", "fù (fu)", "\"dose\" — (Chinese) medicine", "" },
            new string[] { "副", "fù (fu)", "objects which come in pairs (gloves, etc.) also for spectacles, a pack of cards, mahjong", "" },
            new string[] { "个 (個)", "ge/gè (ge)", "individual things, people — general, catch-all measure word (usage of this classifier in conjunction with any noun is generally accepted if the person does not know the proper classifier)", "person 人, elder brother 哥哥, student 学生, relative 亲戚, way of thinking 想法, suggestion 建议, question 问题, nation 国家" },
            new string[] { "根", "gēn (gen)", "thin, slender objects; thin, flexible strands", "needle, pillar, banana, fried dough stick, fried chicken leg, popsicle, lollipop, chopstick, candle, incense; hair 头发, thread 线, string 绳" },
            new string[] { "股", "gǔ (gu)", "flows (of air, smell, influence)....", "" },
            new string[] { "挂", "guà (gua)", "multi-component things", "horse and cart" },
            new string[] { "罐", "guàn (guan)", "Small to medium \"can of\"", "soda 汽水, juice, food, beans, oil, candy" },
            new string[] { "行", "háng (hang)", "objects which form lines (words, etc.)", "" },
            new string[] { "盒", "hé (he)", "(small) \"box of\"", "tape, food 食物, cake 蛋糕, candy 糖果, chocolate 巧克力, toys 玩具, books 书, cigarettes 烟, detergent 洗衣粉, clothing 衣服" },
            new string[] { "户", "hù (hu)", "households", "thirty households 三十户家人" },
            new string[] { "伙", "huǒ (huo)", "generally derogatory classifier for bands of people such as gangs or hoodlums", "" },
            new string[] { "家", "jiā (jia)", "gathering of people, establishments", "families, companies 公司, store, shop 商店, restaurant 饭馆" },
            new string[] { "架", "jià (jia)", "machinery, vehicle", "aircraft, airplane 飞机, piano 钢琴, machines, computers" },
            new string[] { "间 (間)", "jiān (jian)", "rooms, spaces", "room 房间, dorm 宿舍, bedroom 卧室, kitchen 厨房, classroom 教室, house 房子, school 学校, company 公司, chapel 教堂" },
            new string[] { "件", "jiàn (jian)", "matters (affairs), clothing (tops), furniture", "clothing (top) 衣服, undershirt 内衣, shirt 衬衫, coat 大衣, bed sheet 床单, luggage 行李, present 礼物, issue/matter/thing 事" },
            new string[] { "讲", "jiǎng", "long class periods", "" },
            new string[] { "节 (節)", "jié (jie)", "\"section\" (of bamboo, short class period)", "" },
            new string[] { "届 (屆)", "jiè (jie)", "regularly scheduled sessions or meetings, year-groups in a school (e.g. Class of 2006)", "" },
            new string[] { "句", "jù (ju)", "lines of poems, sentences", "saying 成语, idiom" },
            new string[] { "棵", "kē (ke)", "trees and other such flora", "pine tree 松树, rose 玫瑰" },
            new string[] { "颗 (顆)", "kē (ke)", "small objects, objects appearing small", "hearts, pearls, teeth, diamonds, seeds, distant stars, distant planets" },
            new string[] { "课 (課)", "kè (ke)", "lessons in a text", "23 lessons 二十三课课文" },
            new string[] { "口", "kǒu (kou)", "population of villages (numbers less than 100), family members, wells, mouthfuls of food", "five people (population of a family) 五口人" },
            new string[] { "块 (塊)", "kuài (kuai)", "irregularly shaped \"chunk\", \"lump\", \"piece\"", "land, stone, tofu, soap, piece/slice of cake 蛋糕, bread (not slices) 面包, watermelon 西瓜, meat 肉, cheese, pizza 比萨, gum 口香糖, tablecloth, wristwatch 表, block of incense" },
            new string[] { "类 (類)", "lèi (lei)", "objects of the same type or nature", ""},
            new string[] { "粒", "lì (li)", "\"grain\"", "a (single) peanut 一粒花生, grape, longan, uncooked rice 米, seed 种子, candy 糖果, bullet 子弹, chocolate 巧克力" },
            new string[] { "辆 (輛)", "liàng (liang)", "wheeled vehicles (not trains)", "automobile, bicycle 自行车/脚踏车, car 汽车" },
            new string[] { "列", "liè (lie)", "trains", "" },
            new string[] { "轮", "lún (lun)", "moon", "" },
            new string[] { "枚", "méi (mei)", "medals, small flat things like stamps, banana peels, rings, badges, rockets, missiles", "" },
            new string[] { "门 (門)", "mén (men)", "objects pertaining to academics (courses, majors, subjects, etc.); artillery (cannon)", "" },
            new string[] { "面", "miàn (mian)", "flat and smooth objects (mirror, flag, wall with roof, shield)", "" },
            new string[] { "名", "míng (ming)", "high-ranking persons (doctors, lawyers, politicians, royalty, etc.), members; in formal language, can also be used for any type of person (not necessarily high-ranking)", "party member 党员, university professor 大学教师" },
            new string[] { "排", "pái (pai)", "\"rows of\", \"lines of\" — objects grouped in rows", "chairs, seats 椅子, tables 桌子, lines of people 人" },
            new string[] { "盘 (盤)", "pán (pan)", "flat objects or reels (video or audio cassette, small plate, coil of incense)", "" },
            new string[] { "批", "pī (pi)", "people, goods, etc.", "" },
            new string[] { "匹", "pǐ (pi)", "horses and other mounts; rolls/bolts of cloth", "horse 马, wolf" },
            new string[] { "篇", "piān (pian)", "writings", "paper 论文, article 文章, essay, report" },
            new string[] { "片", "piàn (pian)", "\"slice\" — thin, flat, sometimes irregular objects", "card, lip 嘴唇, cloud, beach, gum 口香糖, a slice of bread 一片面包, slice of meat, cracker, cheese, slice of watermelon, leaf 叶子, flower petal, field 麦田, lake, a pill (tablet of medicine) 一片药片, DVD" },
            new string[] { "瓶", "píng (ping)", "\"bottle of\"", "alcohol 酒, water 水, oil 油, beer 啤酒, drink 饮料, wine, soda 汽水, milk 牛奶, shampoo 洗头水, Pepsi 百事可乐" },
            new string[] { "期", "qī (qi)", "magazines", "" },
            new string[] { "群", "qún (qun)", "\"group\" (incl. people), \"herd\", \"crowd\", \"throng\", \"swarm\", etc", "people 一群人, a herd of cattle/elephants/horses/swans 一群牛、象、马、天鹅, a flock of birds/geese/hens/goats/swallows/sheep/chickens 一群鸟, a pack of hounds/wolves/grouse 一群猎狗, a skulk of foxes 一群狐狸, a pride of lions 一群狮子, a cluster of stars 一群星星, a school/shoal of fish/shrimps 一群鱼, a stud/drove of horses 一群马, a gaggle/flock of geese 一群鹅, a swarm of mosquitoes/butterflies 一群蚊子／蝴蝶, a colony of ants/bees 一群（窝）蚂蚁, a clump/complex of buildings 一群建筑物" },
            new string[] { "任", "rèn (ren)", "terms of office", "second president 第二任总统, terms" },
            new string[] { "扇", "shàn (shan)", "things that open and close on hinges", "window 窗, door 门" },
            new string[] { "首", "shǒu (shou)", "things with verses", "musical song 歌, poem 诗歌" },
            new string[] { "束", "shù (shu)", "bunches of", "flowers 花" },
            new string[] { "双 (雙)", "shuāng (shuang)", "pair of objects which naturally come in pairs", "chopsticks 筷子, shoes 鞋, gloves 手套, eyes" },
            new string[] { "艘", "sōu (sou)", "ships", "a ship 一艘船" },
            new string[] { "所", "suǒ (suo)", "small buildings, institutions", "university 大学, detached house 房子" },
            new string[] { "台", "tái (tai)", "heavy objects, especially machines; performances", "TV 电视, computer 电脑, piano, appliance, airplane 飞机, train 火车, car 车, elevator 电梯; theater performance, play" },
            new string[] { "堂", "táng (tang)", "periods of classes, suites of furniture", "I have two classes today, lesson 课, lecture" },
            new string[] { "趟", "tàng (tang)", "trips, scheduled transportation services", "" },
            new string[] { "套", "tào (tao)", "\"set(s) of\"", "books, magazines, collectibles, clothes, multiple-room houses/apartments, suites, stamps 邮票, furniture 家具, rooms 房间, a suit 一套西装" },
            new string[] { "题 (題)", "tí (ti)", "classifier for questions", "" },
            new string[] { "条 (條)", "tiáo (tiao)", "long, narrow, flexible objects", "fish 鱼, snake 蛇, dragon 龙, worm, dog 狗, scarf, road 路, ribbon, river 河, root, stem 线, rope, comforter, towel, floss, trousers/pants 裤子, necktie 领带, skirt 裙子, sofa/bench, heroic person 一条好汉, a (smaller) boat 一条船" },
            new string[] { "帖", "tiè (tie)", "adhesive bandages", "" },
            new string[] { "通", "tōng (tong)", "conversation, lecture", "" },
            new string[] { "桶", "tǒng (tong)", "jug, bucket, barrel", "jug of milk 一桶牛奶, barrel of oil 一桶石油" },
            new string[] { "筒", "tǒng (tong)", "cylindrical boxes, tubes", "" },
            new string[] { "头 (頭)", "tóu (tou)", "\"a head\" — certain animals; hair", "pig 猪, cow 牛, oxen, yak, sheep, donkey, mule, leopard, dinosaur; hair" },
            new string[] { "团 (團)", "tuán (tuan)", "\"ball\" — rotund and wound objects (balls of yarn, etc.)", "" },
            new string[] { "碗", "wǎn (wan)", "\"bowl of\"", "rice 饭, noodles 面, soup 汤" },
            new string[] { "位", "wèi (wei)", "polite, respectful classifier for people", "teacher 老师, customer 顾客, colleague 同事" },
            new string[] { "项 (項)", "xiàng (xiang)", "projects", "" },
            new string[] { "些", "xiē (xie)", "some (only with 一, 这, 那, 哪)", "" },
            new string[] { "样 (樣)", "yàng (yang)", "general items of differing attributes", "" },
            new string[] { "页 (頁)", "yè (ye)", "page", "more than five hundred pages 五百多页" },
            new string[] { "则", "zé (ze)", "journal, day log, diary", "" },
            new string[] { "扎", "zhā (zha)", "\"jar\", \"jug\" — In Cantonese usage, this is used in lieu of shù (束), e.g. a bundle of flowers", "drinks such as beer, soda, juice, etc. (A recent loan-word from English, it may be considered informal or slang.)" },
            new string[] { "盏 (盞)", "zhǎn (zhan)", "light fixtures (usually lamps), pot of tea etc.", "" },
            new string[] { "站", "zhàn (zhan)", "stop (for buses and trains", "六站" },
            new string[] { "张 (張)", "zhāng (zhang)", "\"sheet\" — flat or paper objects", "paper 纸, table 桌子, bed 床, card 卡, sofa 沙发, CD/DVD, napkin, snapshot, photograph 照片, ticket 票, painting, constellation, face, mouth, bow 弓" },
            new string[] { "阵 (陣)", "zhèn (zhen)", "\"gust\", \"burst\" — events with short durations (lightning storms, gusts of wind, instance of rain); uproar, peal of applause", "" },
            new string[] { "支", "zhī (zhi)", "fairly long, stick-like objects", "pen, pencil 铅笔, chopstick 筷子, drinking straw 吸管, bamboo 竹子, rose, rifle, arrow, spear, artillery shell, missile, more humble songs (ditty)" },
            new string[] { "枝", "zhī (zhi)", "alternative form of 支 (\"stalk\"): can be used for rifles and roses", "" },
            new string[] { "只 (隻)", "zhī (zhi)", "one of a pair; animals", "hand 手, finger 手指, eye, foot 脚, head 头, sock, glove, shoe 鞋, earring, eyeglasses; bird, chicken 鸡, cat 猫, tiger, dog 狗, monkey, elephant, sheep, mouse, butterfly, frog, bug 一只虫, fly 苍蝇" },
            new string[] { "种 (種)", "zhǒng (zhong)", "\"types of\", \"kinds of\"", "things, books, people" },
            new string[] { "株", "zhū (zhu)", "smaller trees/plants (tree, rice plant, wheat plant)", "" },
            new string[] { "幢", "zhuáng (zhuang)", "multi-story building (楼房)", "" },
            new string[] { "组 (組)", "zǔ (zu)", "sets, rows, series, batteries (military)", "" },
            new string[] { "座", "zuò (zuo)", "", "mountain, hill 山, structure, large building 大楼, city, bridge, villa, high-rise, tower, temple, apartment block 公寓" },
        };

        /// <summary>
        /// French counterpart of RowsEnglish1, holding the same classifiers in the same order, so a
        /// row position names the same character in both lists. The character and pinyin cells
        /// match the English ones; only the description and example cells are translated. Which
        /// cells are empty does not always match between the two lists, as the rows for 盘 and 幢
        /// show. Because of this, and because translated text differs in length, Search built from
        /// this list differs in content and length from the English version.
        /// </summary>
        public static readonly List<string[]> RowsFrench1 = new List<string[]>()
        {
            new string[] { "把", "bǎ (ba)", "\"poignée\" — objets à saisir avec la main, objets plats et relativement longs", "couteau 刀, ciseaux, épée, clé 钥匙, parapluie 伞, éventail 扇子, cuillière 勺子, fourchette, brosse à dent, marteau, cadenas, paire de ciseaux, pistolet, fusil, chaise 椅子, poignée de riz 一把米, poignée de sable 一把沙, bouquet de fleurs, poignée de graine, un paquet de baguettes, squelette, feu, théière 茶壶" },
            new string[] { "班", "bān (ban)", "services réguliers (trains, etc.), groupes de personnes, une classe d'élèves", "" },
            new string[] { "包", "bāo (bao)", "paquet, colis", "de bombons, cigarettes 烟, sucre 糖, biscuits" },
            new string[] { "杯", "bēi (bei)", "\"tasse\", \"verre\" — boissons", "thé 茶, vin, alcool 酒, eau 水, lait 牛奶, jus de fruit 果汁, soda 汽水, Coca -cola 可口可乐" },
            new string[] { "本", "běn (ben)", "\"livres\" — ouvrages imprimés", "livre 书, magazine 杂志, roman 小说, écritures 经文, dictionnaire 字典, ordinateur portable 笔记本, manuel 课本" },
            new string[] { "笔 (筆)", "bǐ (bi)", "traits d'un caractère chinois; sommes d'argent", "12 traits 十二笔; une grande quantité d'argent 一笔钱; une affaire 一笔交易" },
            new string[] { "部", "bù (bu)", "machines, véhicules; productions", "téléphone portable, téléphone, voitre 轿车, pièce de théâtre 话剧, roman 小说, film 电影, opéra 歌剧, oeuvre littéraire 著作" },
            new string[] { "册", "cè (ce)", "tomes, volumes (de livres)", "" },
            new string[] { "层 (層)", "céng (ceng)", "\"étages\"; \"couches superposées\"", "9 étages (dans un bâtiment) 九层楼; couche de poussière 一层灰, gâteau à sept couches 七层蛋糕, couche de peinture 一层油漆" },
            new string[] { "场 (場)", "chǎng (chang)", "durée d'un évènement; séance", "spectable publique, jeu, crise, guerre, catastrophe, une maladie 一场病, représentation, spectacle 戏; une averse de pluie 一场雨, chute de neige" },
            new string[] { "串", "chuàn (chuan)", "série de nombres", "une numéro de portable 一串手机号码" },
            new string[] { "床", "chuáng (chuang)", "\"lit\"", "couvertures, draps" },
            new string[] { "次", "cì (ci)", "\"fois\" — opportunités, accidents", "" },
            new string[] { "出 (齣)", "chū (chu)", "pièces de théâtre, opéras",  "" },
            new string[] { "打", "dá (da)", "douzaine", "crayons 铅笔, oeufs 鸡蛋" },
            new string[] { "袋", "dài (dai)", "sacs, poches remplis", "sucre, farine 面粉, riz 大米" },
            new string[] { "道", "dào (dao)", "lignes, rivières, ponts, passes, objets longs, plats cuisinés (premier sens : \"la voie, le Tao\"); projections linéaires (rayon de lumière, etc.); ordre donné par une autorité, question, memo","" },
            new string[] { "滴", "dī (di)", "\"goutte\" d'eau, de sang, autres liquides", "" },
            new string[] { "点 (點)", "diǎn (dian)", "idées, suggestions; \"un peu\"/\"quelques\" (seulement avec 一)", "un peu de travail 一点工作" },
            new string[] { "碟", "dié (die)", "soucoupe (sauce soja)", "" },
            new string[] { "顶 (頂)", "dǐng (ding)", "objets formant toit (chapeaux, palanquins, moustiquaires), quelque chose à mettre sur la tête de quelqu'un", "chapeau 帽子, tente, moustiquaire 蚊帐" },
            new string[] { "栋 (棟)", "dòng (dong)", "littéralement \"poutre\" (petite habitation, maison)", "" },
            new string[] { "堵", "dǔ (du)", "mûrs (sans toit)", "" },
            new string[] { "段", "duàn (duan)", "\"segment, section, tronçon, passage (d'une oeuvre), distance\" — cables, routes, morceau de craie, couplet d'une chanson", "" },
            new string[] { "对 (對)", "duì (dui)", "\"couple\", \"paire\", \"duo\"", "un couple (marié) 夫妇, boucles d'oreilles, vases 花瓶" },
            new string[] { "顿 (頓)", "dùn (dun)", "actions courtes, repas", "un repas 一顿饭, conflit, bagarre, dispute, réprimande" },
            new string[] { "朵", "duǒ (duo)", "fleurs, objets ressemblant à des fleurs", "une fleur 一朵花, un nuage 一朵云彩, un champignon 一朵木耳" },
            new string[] { "发", "fā (fa)", "\"rond\"", "balle, munition" },
            new string[] { "方", "fàng (fang)", "objets carrés", "pierre à encre, bacon" },
            new string[] { "份", "fèn (fen)", "portions, documents à plusieurs pages, part, lot, numéro (de journal ou de revue)", "service d enourriture, un journal 一份报, un travail 一份工作" },
            new string[] { "封", "fēng (feng)", "lettres, missives, choses qui peuvent être scélées", "lettre 信, courrier, télégramme 电报" },
            new string[] { "峰", "fēng", "animaux à bosse", "chameau" },
            new string[] { "幅", "fú (fu)", "tissus, toiles (tableaux d'artistes)", "photo, peinture 画, dessin, bannière 标语, oeuvre d'art, image, sentences parallèles (inscrites sur deux bandes, verticales et symétriques, et dont les caractères se correspondent deux à deux), sur des portes 对联" },
            new string[] { "服", "fù (fu)", "\"dose\" — médicine chinoise", "" },
            new string[] { "副", "fù (fu)", "objet employés par paires (gants, lunettes, etc.) ou en série (jeux de cartes),  également pour les spectacles, une paquet de cartes, le mahjong", "" },
            new string[] { "个 (個)", "ge/gè (ge)", "emplois généraux, individus, personnes, gens, choses generales, pays, questions, problèmes, et usages incertains (par exemple pour les spécificatifs qu'on ignore)", "personne 人, frère aîné 哥哥, étudiant 学生, proche 亲戚, manière de penser 想法, suggestion 建议, question 问题, nation, pays 国家" },
            new string[] { "根", "gēn (gen)", "objets longs et plutôt fins", "aiguille, poutre, banane, long morceaux frit, cuisses de poulet frites, glace en bâtonnet, sucette, baguette, bougie, encens; cheveux 头发, fil 线, corde, ficelle 绳" },
            new string[] { "股", "gǔ (gu)", "courage, bravoure, énergie, circulation (de l'air, ordeur, influence); parties, sections quantités limitées de bouffées (de chaleur, d'odeur), des mèches (de cheveux), des faisceaux (de bâtonnets, etc.)", "" },
            new string[] { "挂", "guà (gua)", "colliers de perles, chapelets d'objets enfilés, pousse-pousse", "cheval et charrette" },
            new string[] { "罐", "guàn (guan)", "poterie, pot, jarre, cruche", "soda 汽水, jus, nourriture, haricots, huile, bombon" },
            new string[] { "行", "háng (hang)", "rangées, lignes (d'écriture), secteurs (d'activité)", "" },
            new string[] { "盒", "hé (he)", "(petite) \"boîte de\"", "cassette, nourriture 食物, gâteau 蛋糕, bonbom 糖果, chocolat 巧克力, jouets 玩具, livres 书, cigarettes 烟, détergent 洗衣粉, habits 衣服" },
            new string[] { "户", "hù (hu)", "familles, foyers", "30 familles 三十户家人" },
            new string[] { "伙", "huǒ (huo)", "groupe ou société, bande, clique, gang", "" },
            new string[] { "家", "jiā (jia)", "établissements divers (magasins, restaurants, hôtels, cinémas)", "familles, société, compagnies 公司, magasin, boutique 商店, restaurant 饭馆" },
            new string[] { "架", "jià (jia)", "appareil, vehicule", "(avion 飞机, piano 钢琴, machines, ordinateurs, microscopes, téléviseurs)" },
            new string[] { "间 (間)", "jiān (jian)", "pièces (d'une maison), chambres", "pièces 房间, dortoir 宿舍, chambre 卧室, cuisine 厨房, salle de classe 教室, maison 房子, école 学校, compagnie 公司, chapelle 教堂" },
            new string[] { "件", "jiàn (jian)", "objets divers employés sans spécification (valises, outils, meubles), vêtements (pulls, chemises, manteaux), documents officiels, événements, affaires", "vêtements (haut) 衣服, tricot de corps 内衣, chemise 衬衫, manteau 大衣, drap 床单, valise 行李, cadeau 礼物, affaire 事" },
            new string[] { "讲", "jiǎng", "longue session de cours, classe", "" },
            new string[] { "节 (節)", "jié (jie)", "\"section, segment, bout, cours (scolaire)\" (de bambou)", "" },
            new string[] { "届 (屆)", "jiè (jie)", "session, réunions politiques", "" },
            new string[] { "句", "jù (ju)", "phrase, vers (pour un poème)", "dicton 成语, expression" },
            new string[] { "棵", "kē (ke)", "plantes (arbres, légumes), armes", "pin 松树, rose 玫瑰" },
            new string[] { "颗 (顆)", "kē (ke)", "objet rond, petit, grains, coeur", "perles, dents, diamant, graines, étoile lointaine, planètes lointaine" },
            new string[] { "课 (課)", "kè (ke)", "leçon dans un manuel", "23 leçons 二十三课课文" },
            new string[] { "口", "kǒu (kou)", "populations (moins de 100), membres d'une famille, puits, bouchée, objets à large orifice", "5 personnes (membres d'une famille) 五口人" },
            new string[] { "块 (塊)", "kuài (kuai)", "morceau (pain, savon, craie, gâteaup), bout, part, bloc (de pierre), motte (de terre)", "terre, pierre, tofu, savon, morceau/tranche de gâteau 蛋糕, pain 面包, pasteque 西瓜, viande 肉, fromage, pizza 比萨, chewing-gum 口香糖, nape, montre 表, morceau d'encens" },
            new string[] { "类 (類)", "lèi (lei)", "sorte, catégorie, espèce", "" },
            new string[] { "粒", "lì (li)", "\"grain\" (riz, semences, sable)", "une cacahuète 一粒花生, raisin, longane, riz pas cuit 米, graine 种子, bombon 糖果, balle 子弹, chocolat 巧克力" },
            new string[] { "辆 (輛)", "liàng (liang)", "voitures, véhicules de toutes sortes (automobiles, vélos, tanks, etc.)", "bicyclette 自行车/脚踏车, voiture 汽车" },
            new string[] { "列", "liè (lie)", "structures en rangées (trains, troupes de soldats)", "" },
            new string[] { "轮", "lún (lun)", "lune", "" },
            new string[] { "枚", "méi (mei)", "objets de petite taille (médailles, timbres, petits fruits etc.)", "" },
            new string[] { "门 (門)", "mén (men)", "branches du savoir, domaines de la connaissance, sciences, techniques (premier sens : \"une porte\"); artillerie (canon)", "" },
            new string[] { "面", "miàn (mian)", "objets plats ou susceptibles d'être étendus (drapeaux, miroirs, pans de mur, gongs, bouclier) (premier sens : \"surface\")", "" },
            new string[] { "名", "míng (ming)", "membres de certains groupes sociaux, comptés ès qualités (étudiants, journalistes) (premier sens : \"nom\")", " membre de parti 党员, professeur d'université 大学教师" },
            new string[] { "排", "pái (pai)", "\"rangée, alignement, rang\"", "chaises, sièges 椅子, tables 桌子, rangées de personnes 人" },
            new string[] { "盘 (盤)", "pán (pan)", "objets en spirale ou susceptibles de tourner", "serpentins, moulins, bandes magnétiques" },
            new string[] { "批", "pī (pi)", "série d'objets de même caractéristiques ou présentés ensemble)", "" },
            new string[] { "匹", "pǐ (pi)", "chevaux, chameaux; rouleaux de tissus", "cheval 马, loup" },
            new string[] { "篇", "piān (pian)", "oeuvres littéraires, articles de presse ou de revues", "papier 论文, article 文章, essai, reportage" },
            new string[] { "片", "piàn (pian)", "\"tranche\", parcelle, terrain, tache (tous objets pouvant être vus comme des plans ou des plaques)", "carte, lèvre 嘴唇, nuage, plage, chewin-gum 口香糖, une tranche de pain 一片面包, tranche de viande, fromage, tranche de pastèque, feuille 叶子, pétal de fleur, champ 麦田, lac, une pillule (médicament) 一片药片, DVD" },
            new string[] { "瓶", "píng (ping)", "\"flacon, bouteille de\"", "alcool 酒, eau 水, huile 油, bière 啤酒, boisson 饮料, win, soda 汽水, lait 牛奶, shampoing 洗头水, Pepsi 百事可乐" },
            new string[] { "期", "qī (qi)", "magazines", "" },
            new string[] { "群", "qún (qun)", "\"groupe\", troupeau, essaim, banc (poissons)", "gens 一群人, une troupeau/groupe de bétail/éléphants/chevaux/oies 一群牛、象、马、天鹅, un vol/troupeau d'oiseaux/oies/poules/chèvres/moutons/poulets 一群鸟, une meute de chiens/loups 一群猎狗, de renard 一群狐狸, de lions 一群狮子, d'étoiles 一群星星, un banc de poissons 一群鱼, de chevaux 一群马, d'oies 一群鹅, un essaim de moustiques/mouches 一群蚊子／蝴蝶, une colonie de fourmis/abeilles 一群（窝）蚂蚁, une groupe de bâtiments 一群建筑物" },
            new string[] { "任", "rèn (ren)", "mandat à une charge", "deuxième président 第二任总统" },
            new string[] { "扇", "shàn (shan)", "portes, fenêtres quant à leurs battants (premier sens : \"éventail\")", "fenêtre 窗, porte 门" },
            new string[] { "首", "shǒu (shou)", "poème, chanson (premier sens : \"la tête\")", "chanson 歌, poème 诗歌" },
            new string[] { "束", "shù (shu)", "bouquet, botte", "fleurs 花" },
            new string[] { "双 (雙)", "shuāng (shuang)", "paire", "baguettes 筷子, chaussures 鞋, gants 手套, yeux" },
            new string[] { "艘", "sōu (sou)", "navires (style écrit)", "un navire 一艘船" },
            new string[] { "所", "suǒ (suo)", "petits bâtiments, institutions, cetains lieux publics non productifs (écoles, hôpitaux), maisons", "université 大学, maison individuelles 房子" },
            new string[] { "台", "tái (tai)", "objets lourds, certaines machines, certains appareils à mécanisme", "télévision 电视, ordinateur 电脑, piano, électro-ménager, avion 飞机, train 火车, voiture 车, ascenseur 电梯; performance théâtrale, pièce" },
            new string[] { "堂", "táng (tang)", "classes, cours, quant à la salle où ils se tiennent", "" },
            new string[] { "趟", "tàng (tang)", "fois, trajet; rangée; sillon; voyages, services de transports réguliers", "" },
            new string[] { "套", "tào (tao)", "\"série\", ensemble, collection", "livres, magazines, collections, vêtements, appartements, suites, timbres 邮票, meubles 家具, pièces 房间, costume 一套西装" },
            new string[] { "题 (題)", "tí (ti)", "questions", "" },
            new string[] { "条 (條)", "tiáo (tiao)", "objets longs, étroits et flexibles; objets déroulés en longueur", "poisson 鱼, serpent 蛇, dragon 龙, vers, chien 狗, écharpe, route 路, ruban, rivière 河, racime, tige 线, corde, serviète, pantalons 裤子, cravates 领带, chemise 裙子, canapé/banc, personne héroïque 一条好汉, un (petit) bateau 一条船" },
            new string[] { "帖", "tiè (tie)", "bandages adhésifs", "" },
            new string[] { "通", "tōng (tong)", "documents, ouvrages complets, roulements de tambour; stèles", "" },
            new string[] { "桶", "tǒng (tong)", "carafe, pichet; seau, bidon, baquet; cuve; tonneau; baril", "un pot de lait 一桶牛奶, un baril de pétrole 一桶石油" },
            new string[] { "筒", "tǒng (tong)", "boîte cylindrique, tube", "" },
            new string[] { "头 (頭)", "tóu (tou)", "\"une tête\" — certains animaux", "cochon 猪, vache 牛, boeufs, yack, monton, âne, mule, léopard, dinosaure" },
            new string[] { "团 (團)", "tuán (tuan)", "\"boule, tas\", entassement d'objets emmêlés ou en désordre", "" },
            new string[] { "碗", "wǎn (wan)", "\"bol\"", "riz 饭, nouilles 面, soupe 汤" },
            new string[] { "位", "wèi (wei)", "spécificatif de respect pour les personnes", "professeur 老师, client 顾客, collègue 同事" },
            new string[] { "项 (項)", "xiàng (xiang)", "projecs, documentss, termes abstraits (propositions, missions)", "" },
            new string[] { "些", "xiē (xie)", "quelques (seulement avec 一, 这, 那, 哪)", "" },
            new string[] { "样 (樣)", "yàng (yang)", "sorte, genre", "" },
            new string[] { "页 (頁)", "yè (ye)", "page", "plus de 500 pages 五百多页" },
            new string[] { "则", "zé (ze)", "journal initime, journal, agenda", "" },
            new string[] { "扎", "zhā (zha)", "\"bocal\", \"pichet\" — utilisé en cantonnais au lieu de shù (束), e.g. un bouquet de fleurs", "boissons telles que la bières, le soda, jus, etc. (mot emprunté récemment à l'anglais, considéré comme informel, voire argotique.)" },
            new string[] { "盏 (盞)", "zhǎn (zhan)", "lampes (premier sens : \"coupelle\")", "" },
            new string[] { "站", "zhàn (zhan)", "station, arrêt (de bus ou trains", "六站" },
            new string[] { "张 (張)", "zhāng (zhang)", "objets présentant une surface plane, ou pouvant se déployer", "papier 纸, table 桌子, lit 床, carte 卡, canapé 沙发, CD/DVD, serviette, photo 照片, ticket 票, peinture, constellation, visage, bouche, arc 弓" },
            new string[] { "阵 (陣)", "zhèn (zhen)", "\"bourrasque\", \"averse\" — phénomènes passagers : accès, crise (de maladie, de colère); poussée (de fièvre); coup (de vent); bourrasque; chute (de neige, de grêle, de pluie); averse; grain; bouffée (de fumée); rafale (de vent ou d’arme à feu)", "" },
            new string[] { "支", "zhī (zhi)", "objets de forme ronde et allongée", "stylo, crayon 铅笔, baguettes 筷子, paille (pour boire) 吸管, bambou 竹子, rose, fusil, flèche, lance, cartouge (artillerie), missile" },
            new string[] { "枝", "zhī (zhi)", "forme alternative de 支", "" },
            new string[] { "只 (隻)", "zhī (zhi)", "certains animaux (chats, félins, renards, ours, rats, poules, oiseaux, insectes, animaux aquatiques); certaines parties du corps (mains, pieds, oreilles, yeux); certains fruits et aliments (pommes, 包子); objets divers (meubles, ustensiles domestiques, petites embarcations, petits objets de divertissement)", "main 手, doigt 手指, oeil 眼, pied 脚, tête 头, chaussette, gant, chaussure 鞋, boucle d'oreille, lunettes; oiseau, poulet 鸡, chat 猫, tigre, chien 狗, âne, éléphant, mouton, souris, papillon, grenouille, un insecte 一只虫, mouche 苍蝇" },
            new string[] { "种 (種)", "zhǒng (zhong)", "\"sorte, variété, espèce\"", "choses, livres, personnes" },
            new string[] { "株", "zhū (zhu)", "petits arbres/plantes (arbres, riz, plante de blé)", "" },
            new string[] { "幢", "zhuáng (zhuang)", "édifices, immeuble à  plusieurs étages (楼房)", "maisons, immeubles, bâtiments" },
            new string[] { "组 (組)", "zǔ (zu)", "collection, rangées, séries", "" },
            new string[] { "座", "zuò (zuo)", "", "montagnes, collines 山, structure, grandes constructions 大楼, ville, pont, villa, gratte-ciel, tour, temple, résidence 公寓" },
        };



        /// <summary>
        /// Time units used after a number, such as hours, days, years and age. Several characters
        /// here also appear in other sections with other meanings: 点 is in Rows1 as a noun
        /// classifier, and 分 is in the currency table. Each section builds its own Search text, so
        /// the same character can appear in the Search of more than one instance. Almost all
        /// example cells in this table are empty.
        /// </summary>
        public static readonly List<string[]> RowsEnglish2 = new List<string[]>()
        {
            new string[] { "辈", "bèi (bei)", "lifetime (辈子)", "" },
            new string[] { "点", "diǎn (dian)", "o'clock", "" },
            new string[] { "分", "fēn (fen)", "minute", "" },
            new string[] { "刻", "kè (ke)", "\"quarter", "\"15 minutes\" (mainly in some dialects, such as Shanghainese, and translations)" ,"" },
            new string[] { "秒", "miǎo (miao)","second", "" },
            new string[] { "年", "nián (nian)", "year", "" },
            new string[] { "日", "rì (ri)", "day", "" },
            new string[] { "时辰 (時辰)", "shíchén (shichen)","\"2 hours\" (ancient)", "" },
            new string[] { "世纪 (世紀)", "shìjì (shiji)", "century", "" },
            new string[] { "岁 (歲)", "suì (sui)", "years old", "" },
            new string[] { "天", "tiān (tian)", "day (十天时间)", "" },
            new string[] { "小时 (小時)", "xiǎoshí (xiaoshi)","hour", "" },
            new string[] { "载 (載)", "zǎi (zai)", "year", "" },
            new string[] { "钟 (鐘)", "zhōng (zhong)", "hour (found in southern Chinese)", "" },
        };
        
        /// <summary>
        /// French counterpart of the time-unit table, with the same characters, pinyin and row
        /// order as RowsEnglish2. Only the wording of the meaning cells is translated, with some
        /// meanings widened, such as "génération, durée de vie" for 辈.
        /// </summary>
        public static readonly List<string[]> RowsFrench2 = new List<string[]>()
        {
            new string[] { "辈", "bèi (bei)", "génération, durée de vie (辈子)", "" },
            new string[] { "点", "diǎn (dian)", "heure (d'horloge)", "" },
            new string[] { "分", "fēn (fen)", "minute", "" },
            new string[] { "刻", "kè (ke)", "\"quart (d'heure)", "\"15 minutes\" (principalement dans certains dialectes, comme le shanghaïen, et dans les traductions)" ,"" },
            new string[] { "秒", "miǎo (miao)","seconde (unité de temps)", "" },
            new string[] { "年", "nián (nian)", "année", "" },
            new string[] { "日", "rì (ri)", "jour", "" },
            new string[] { "时辰 (時辰)", "shíchén (shichen)","\"2 heures\" (ancien)", "" },
            new string[] { "世纪 (世紀)", "shìjì (shiji)", "siècle", "" },
            new string[] { "岁 (歲)", "suì (sui)", "âge, années", "" },
            new string[] { "天", "tiān (tian)", "jour (十天时间)", "" },
            new string[] { "小时 (小時)", "xiǎoshí (xiaoshi)","heure", "" },
            new string[] { "载 (載)", "zǎi (zai)", "année", "" },
            new string[] { "钟 (鐘)", "zhōng (zhong)", "heure (dans le sud de la Chine)", "" },
        };

        
        /// <summary>
        /// Seven weight units mixing traditional Chinese units (斤, 两) with metric and imperial
        /// ones. Two rows, 公斤 and 千克, carry the same meaning "kilogram" under different characters.
        /// That lets a search on either character or on the English word reach this section. The
        /// example cells are all empty; the only worked example, 一斤苹果, sits inside the meaning text
        /// of the 斤 row.
        /// </summary>
        public static readonly List<string[]> RowsEnglish3 = new List<string[]>()
        {
            new string[] { "磅", "bàng (bang)", "pound", "" },
            new string[] { "吨 (噸)", "dūn (dun)","ton", "" },
            new string[] { "公斤", "gōngjīn (gongjin)","kilogram", "" },
            new string[] { "斤", "jīn (jin)", "\"catty\", \"pound\", 1/2 kilogram ( 1/2 kilo of apples 一斤苹果)", "" },
            new string[] { "克", "kè (ke)","gram", "" },
            new string[] { "两 (兩)", "liǎng (liang)","50 grams", "" },
            new string[] { "千克", "qiānkè (qianke)","kilogram", "" },
        };
        
        /// <summary>
        /// French counterpart of the weight table: the same seven rows in the same order as
        /// RowsEnglish3. Only the meaning cell is translated, and the units are named in French.
        /// </summary>
        public static readonly List<string[]> RowsFrench3 = new List<string[]>()
        {
            new string[] { "磅", "bàng (bang)", "livre", ""},
            new string[] { "吨 (噸)", "dūn (dun)", "tonne", "" },
            new string[] { "公斤", "gōngjīn (gongjin)","kilogramme", "" },
            new string[] { "斤", "jīn (jin)", "\"livre\", 1/2 kilogramme ( 1/2 kilogramme de pommes 一斤苹果)", "" },
            new string[] { "克", "kè (ke)","gramme", "" },
            new string[] { "两 (兩)", "liǎng (liang)","50 grammes", "" },
            new string[] { "千克", "qiānkè (qianke)","kilogramme", "" },
        };
        
        
        /// <summary>
        /// Seventeen length and distance units, from Chinese and British measures to astronomical
        /// ones, plus 度 for degrees. Three pairs share one pinyin: 尺 and 呎 (chǐ), 寸 and 吋 (cùn), 里
        /// and 哩 (lǐ). So the character and meaning cells, not the pinyin, tell each pair apart. A
        /// search on "chǐ" matches this section's text without showing which of the two characters
        /// was meant.
        /// </summary>
        public static readonly List<string[]> RowsEnglish4 = new List<string[]>()
        {
            new string[] { "尺", "chǐ (chi)","Chinese \"foot\"", "" },
            new string[] { "呎", "chǐ (chi)","British foot", "" },
            new string[] { "吋", "cùn (cun)","British inch", "" },
            new string[] { "寸", "cùn (cun)","Chinese \"inch\"", "" },
            new string[] { "度", "dù (du)", "degree (angle, temperature)", "" },
            new string[] { "公尺", "gōngchǐ (gongchi)","\"meter\"", "" },
            new string[] { "公分", "gōngfēn (gongfen)","centimeter (less common)", "" },
            new string[] { "公里", "gōnglǐ (gongli)","\"kilometer\"", "" },
            new string[] { "光年", "guāngnián (guangnian)","\"light year\"", "" },
            new string[] { "哩", "lǐ (li)","British mile", "" },
            new string[] { "里", "lǐ (li)","\"lǐ\", about 1/3 mile", "" },
            new string[] { "厘米", "límǐ (limi)","centimeter", "" },
            new string[] { "米", "mǐ (mi)","meter", "" },
            new string[] { "秒差距", "miǎochājù (miaochaju)","\"parsec\"", "" },
            new string[] { "天文单位 (天文單位)", "tiānwéndānwèi (tianwendanwei)", "\"astronomical unit\"", "" },
            new string[] { "英尺", "yīngchǐ (yingchi)","British foot", "" },
            new string[] { "英里", "yīnglǐ (yingli)","British mile", "" },
        };
        
        /// <summary>
        /// French counterpart of the length table, with the same seventeen rows in the same order
        /// as RowsEnglish4. The Chinese and British variants are told apart in French, with
        /// "chinois" for the Chinese units and "anglais" for the British ones.
        /// </summary>
        public static readonly List<string[]> RowsFrench4 = new List<string[]>()
        {
            new string[] { "尺", "chǐ (chi)", "\"pied\" chinois", "" },
            new string[] { "呎", "chǐ (chi)", "pied anglais", ""},
            new string[] { "吋", "cùn (cun)", "pouce anglais", "" },
            new string[] { "寸", "cùn (cun)", "\"pouce\" chinois", "" },
            new string[] { "度", "dù (du)", "degré (angle, température)", "" },
            new string[] { "公尺", "gōngchǐ (gongchi)", "\"mètre\"", "" },
            new string[] { "公分", "gōngfēn (gongfen)", "centimètre (moins courant)", "" },
            new string[] { "公里", "gōnglǐ (gongli)", "\"kilomètre\"", "" },
            new string[] { "光年", "guāngnián (guangnian)", "\"année lumière\"", "" },
            new string[] { "哩", "lǐ (li)", "mille anglais", "" },
            new string[] { "里", "lǐ (li)", "\"lǐ\", environ 1/3 de mille", "" },
            new string[] { "厘米", "límǐ (limi)", "centimètre", "" },
            new string[] { "米", "mǐ (mi)", "mètre", "" },
            new string[] { "秒差距", "miǎochājù (miaochaju)", "\"parsec (astronomie)\"", "" },
            new string[] { "天文单位 (天文單位)", "tiānwéndānwèi (tianwendanwei)", "\"unité astronomique\"", "" },
            new string[] { "英尺", "yīngchǐ (yingchi)", "pied anglais", "" },
            new string[] { "英里", "yīnglǐ (yingli)", "mille anglais", "" },
        };
                
        /// <summary>
        /// Six currency units. 块 also appears in Rows1 as the classifier for chunks, and 分 also
        /// appears in the time table as "minute", so these characters show up in more than one
        /// section's Search. Example amounts such as 六英镑 and 九分钱 sit inside the meaning cell, and
        /// the example cells are all empty.
        /// </summary>
        public static readonly List<string[]> RowsEnglish5 = new List<string[]>()
        {
            new string[] { "镑", "bàng (bang)", "Pound Sterling (六英镑)", "" },
            new string[] { "分", "fēn (fen)", "0.01 yuan (九分钱)", "" },
            new string[] { "毛", "máo (mao)", "0.10 yuan (informal)", "" },
            new string[] { "角", "jiāo (jiao)","0.10 yuan", "" },
            new string[] { "块 (塊)", "kuài (kuai)", "¥ (an informal colloquial term, like \"quid\" or \"buck\")", "" },
            new string[] { "元 (圓)", "yuán (yuan)", "100 cents, ¥, main unit of currency (四元钱) either form can be used in Traditional Chinese text", "" },
        };
        
        /// <summary>
        /// French counterpart of the currency table, with the same six rows in the same order as
        /// RowsEnglish5. The colloquial 块 is glossed here with French slang terms instead of the
        /// English "quid" and "buck".
        /// </summary>
        public static readonly List<string[]> RowsFrench5 = new List<string[]>()
        {
            new string[] { "镑", "bàng (bang)", "Livre Sterling (六英镑)", "" },
            new string[] { "分", "fēn (fen)", "0.01 yuan (九分钱)", "" },
            new string[] { "毛", "máo (mao)", "0.10 yuan (informel)", "" },
            new string[] { "角", "jiāo (jiao)","0.10 yuan", "" },
            new string[] { "块 (塊)", "kuài (kuai)", "¥ (terme courant informel, comme \"balles\" ou \"briques\")", "" },
            new string[] { "元 (圓)", "yuán (yuan)", "100 cents, ¥, principale devise (四元钱) les deux formes peuvent être utilisées dans un texte chinois traditionnel", "" },
        };

        /// <summary>
        /// Eight verbal classifiers, which count how often or how an action happens. 场, 次, 顿 and 趟
        /// also appear in Rows1, where they count nouns. This table gives their use with verbs, so
        /// the two sections describe the same characters differently. The descriptions of 遍 and 次
        /// define each one by contrast with the other.
        /// </summary>
        public static readonly List<string[]> RowsEnglish6 = new List<string[]>()
        {
            new string[] { "遍", "biàn (bian)", "the number of times an action has been completed", "" },
            new string[] { "场 (場)", "chǎng (chang)", "a length of an event taking place within another event", "" },
            new string[] { "次", "cì (ci)", "times (unlike 遍, 次 refers to the number of times regardless of whether or not it was completed)", "" },
            new string[] { "顿 (頓)", "dùn (dun)", "actions without repetition", "" },
            new string[] { "回", "huí (hui)", "occurrences (used colloquially)", "" },
            new string[] { "声 (聲)", "shēng (sheng)", "cries, shouts, utterances", "" },
            new string[] { "趟", "tàng (tang)", "trips, visitations", "" },
            new string[] { "下", "xià (xia)", "brief and often sudden actions (hit 打两下, press 摁一下) much more common in Cantonese than in North dialects", "" },
        };
        
        /// <summary>
        /// French counterpart of the verbal-classifier table, with the same eight rows in the same
        /// order as RowsEnglish6. The example phrases 打两下 and 摁一下 are kept in Chinese inside the
        /// translated meaning cell.
        /// </summary>
        public static readonly List<string[]> RowsFrench6 = new List<string[]>()
        {
            new string[] { "遍", "biàn (bian)", "le nombre de fois qu'une action a été accomplie", "" },
            new string[] { "场 (場)", "chǎng (chang)", "la durée d'un évènement ayant lieu pendant un autre évènement","" },
            new string[] { "次", "cì (ci)", "fois (contrairement à 遍, 次 se rapporte aux nombres de fois sans tenir compte de l'accomplissment)", "" },
            new string[] { "顿 (頓)", "dùn (dun)", "actions sans répétition", "" },
            new string[] { "回", "huí (hui)", "occurrences (utilisé familièrement, dans la langue parlée)", "" },
            new string[] { "声 (聲)", "shēng (sheng)", "répétitions d'un bruit, d'un son ou d'un cri","" },
            new string[] { "趟", "tàng (tang)", "voyages, visites", "" },
            new string[] { "下", "xià (xia)", "actions brèves et soudaines (frapper 打两下, presser 摁一下) beaucoup plus fréquent en cantonnais que dans les dialectes du nord", "" },
        };




        /// <summary>
        /// Builds Search from one section: index 0 to 5 maps to Rows1 through Rows6. Any other
        /// value, such as -1 or 6, matches no branch, and Search stays the empty string. The checks
        /// are separate ifs rather than else-ifs, but one int can equal only one of the constants,
        /// so at most one pair of loops runs. Each branch reads its Rows property once at this
        /// point. An instance built while French is active keeps French text even if App.Language
        /// changes later.
        /// </summary>
        public Classifiers(int index)
        {
            // Reset first so the result holds only the chosen section's text and starts from a
            // known empty value. Without it, the appends below would build on whatever Search held
            // before. The reset is also what makes an out-of-range index end with an empty Search.
            Search = "";
            // Index 0 selects the general noun classifiers. With about a hundred and twenty rows
            // of four cells each, this branch does the most appends.
            if (index == 0)
            {
                // The nested loops append cells in row order and, within a row, in cell order,
                // with no separator, and empty cells add nothing. The first English row gives "把"
                // + "bǎ (ba)" + its description + its example list, all run together. The next
                // row, "班bān (ban)…", follows with nothing between them. Because cells run
                // together, a substring test on Search can also match text that spans the end of
                // one cell and the start of the next.
                foreach (var r in Rows1)
                    foreach (var d in r)
                        Search += d;
            }
            // Index 1 selects the time units in the current language.
            if (index == 1)
            {
                // Traced for English: the first row adds "辈", then "bèi (bei)", then "lifetime
                // (辈子)", then an empty string. The second row follows directly, so Search begins
                // "辈bèi (bei)lifetime (辈子)点diǎn (dian)o'clock…". Every cell of every row is
                // appended, however many cells a row holds.
                foreach (var r in Rows2)
                    foreach (var d in r)
                        Search += d;
            }
            // Index 2 selects the weight units in the current language.
            if (index == 2)
            {
                // Traced for English: the row {"磅", "bàng (bang)", "pound", ""} yields "磅bàng
                // (bang)pound". The next row adds "吨 (噸)dūn (dun)ton", giving "磅bàng (bang)pound吨
                // (噸)dūn (dun)ton…" after two rows.
                foreach (var r in Rows3)
                    foreach (var d in r)
                        Search += d;
            }
            // Index 3 selects the length and distance units in the current language.
            if (index == 3)
            {
                // Because 尺/呎, 寸/吋 and 里/哩 share pinyin, strings such as "chǐ (chi)" appear twice
                // in the result. A test that only checks whether Search contains a piece of text
                // is not affected by the repeats.
                foreach (var r in Rows4)
                    foreach (var d in r)
                        Search += d;
            }
            // Index 4 selects the currency units in the current language.
            if (index == 4)
            {
                // Traced for French: the first two rows give "镑bàng (bang)Livre Sterling (六英镑)分fēn
                // (fen)0.01 yuan (九分钱)". The English version of the same rows differs only in
                // "Pound Sterling".
                foreach (var r in Rows5)
                    foreach (var d in r)
                        Search += d;
            }
            // Index 5 selects the verbal classifiers in the current language. This is the last
            // valid index; anything above it leaves Search empty.
            if (index == 5)
            {
                // Each += creates a new string, so the work grows with the total text of the
                // chosen table. After this loop the constructor ends, and nothing in this class
                // rebuilds Search, so the text stays as built even if the Rows properties would
                // now return the other language.
                foreach (var r in Rows6)
                    foreach (var d in r)
                        Search += d;
            }
        }

    }
}
