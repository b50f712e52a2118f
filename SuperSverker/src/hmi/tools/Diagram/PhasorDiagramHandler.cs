/*
 * Builds one phasor-diagram item per generator and keeps them in a dictionary keyed by each
 * generator's NameId, in the order they were added. The indexers, Angles and Amplitudes all read
 * that same dictionary, so an index, an array position and an item line up. UpdateGeneratorItem
 * writes one item's values and then rescales every current or voltage item against the largest
 * amplitude in its group. GetTextPositions and DrawScale work from the same origin and radius: the
 * first places labels for active items so that they do not overlap, and the second draws the polar
 * grid under them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SverkerDLL;
using SuperSverker.hmi.applications.GeneratorItems;

namespace SuperSverker.hmi.tools.Diagram
{
    public class PhasorDiagramHandler
    {
        private Dictionary<string, GeneratorItem> m_GeneratorItems;
        private List<GeneratorType> m_GeneratorList;

        public PhasorDiagramHandler(List<GeneratorType> generatorList)
        {
            m_GeneratorItems = new Dictionary<string, GeneratorItem>();
            // ToList makes a separate list, so later changes to the caller's list do not reach
            // this handler.
            m_GeneratorList = generatorList.ToList<GeneratorType>();

            // Only current, voltage and residual-voltage generators get an item; other types stay
            // in m_GeneratorList but are not in the dictionary, so Count can be larger than the
            // number of items. A repeated NameId makes Dictionary.Add throw.
            foreach (GeneratorType item in m_GeneratorList)
            {
                if (item is CurrentType)
                {
                    m_GeneratorItems.Add(item.NameId, new CurrentGeneratorItem(item.DisplayName));
                    continue;
                }

                if (item is VoltageType)
                {
                    m_GeneratorItems.Add(item.NameId, new VoltageGeneratorItem(item.DisplayName));
                    continue;
                }

                if (item is ResidualVoltageType)
                {
                    m_GeneratorItems.Add(item.NameId, new ResidualVoltageGeneratorItem(item.DisplayName));
                    continue;
                }
            }
        }

        public int Count
        {
            get { return m_GeneratorList.Count; }
        }

        public List<GeneratorType> GeneratorList
        {
            get { return m_GeneratorList; }
        }

        public GeneratorItem this[string name]
        {
            get
            {
                if (!m_GeneratorItems.ContainsKey(name))
                    return null;

                return m_GeneratorItems[name];
            }
        }

        /// <summary>
        /// Reads by position in the dictionary's enumeration order, the same order used by Angles
        /// and Amplitudes; an index outside the range returns null instead of throwing.
        /// </summary>
        public GeneratorItem this[int index]
        {
            get
            {
                if (index < 0 || index >= m_GeneratorItems.Count)
                    return null;

                return m_GeneratorItems.Values.ElementAt<GeneratorItem>(index);
            }
        }

        public double[] Angles
        {
            get
            {
                List<double> angles = new List<double>();

                foreach (KeyValuePair<string, GeneratorItem> keys in m_GeneratorItems)
                {
                    angles.Add(keys.Value.Angle);
                }

                return angles.ToArray();
            }
        }

        public double[] Amplitudes
        {
            get
            {
                List<double> amplitudes = new List<double>();
                
                foreach (KeyValuePair<string, GeneratorItem> keys in m_GeneratorItems)
                {
                    amplitudes.Add(keys.Value.Amplitude);
                }

                return amplitudes.ToArray();
            }
        }

        public void UpdateGeneratorItem(string name, bool active, double amplitude, double angle)
        {
            // A name that is not a key throws KeyNotFoundException here, before any value changes.
            GeneratorItem item = m_GeneratorItems[name];
            item.Active = active;
            item.Amplitude = amplitude;
            item.Angle = angle;

            SYSTEM_SETTINGS syss = new SYSTEM_SETTINGS();
            syss.Reg2val("SOFTWARE\\Sverker900");
            char I = Convert.ToChar("I");
            char U = Convert.ToChar("U");

            // The group is chosen from the item's Name, while UpdateMaxAmplitude picks the items
            // to rescale by searching for the same letter in the dictionary keys.
            if (item.Name.Contains<char>(I))
            {
                this.UpdateMaxAmplitude(I);
            }
            else
            {
                this.UpdateMaxAmplitude(U);
            }
        }

        private void UpdateMaxAmplitude(char I_or_U)
        {
            // Keys containing the letter form the group. If I1 and I2 have amplitudes 2 and 5, max
            // becomes 5 and both items get AmplitudePercentageSet(5).
            List<string> keys = m_GeneratorItems.Keys.Where<string>(x => x.Contains(I_or_U)).ToList<string>();
            // Starting at 0 means a group whose amplitudes are all negative, or an empty group,
            // passes 0.
            double max = 0;

            foreach (string key in keys)
            {
                max = Math.Max(max, m_GeneratorItems[key].Amplitude);
            }

            foreach (string key in keys)
            {
                m_GeneratorItems[key].AmplitudePercentageSet(max);
            }
        }

        public List<TextItem> GetTextPositions(Point origin, double radius, Font font)
        {
            List<TextItem> positions = new List<TextItem>();
            TextItem newTextItem;

            foreach (GeneratorItem item in m_GeneratorItems.Values)
            {
                // Inactive items get no label.
                if (!item.Active) continue;

                newTextItem = new TextItem(item, origin, radius);
                newTextItem.SetItemPoint();

                // Labels already placed keep their positions, and only the new label moves, by
                // changing its amplitude percentage and working out its point again. The loop ends
                // only once that point no longer collides.
                while (DoPointsCollide(positions, newTextItem, font))
                {
                    newTextItem.UpdateAmplitudePercent();
                    newTextItem.SetItemPoint();
                }

                positions.Add(newTextItem);
            }

            return positions;
        }

        /// <summary>
        /// Checks the candidate's point against a box around each label already placed, sized by
        /// the placed label's text rather than the candidate's, and stops at the first hit.
        /// </summary>
        private bool DoPointsCollide(List<TextItem> points, TextItem textItemToCheck, Font font)
        {
            bool collide = false;

            Point checkP = textItemToCheck.ItemPoint;

            for (int i = 0; (!collide) && (i < points.Count); i++)
            {
                TextItem tItem = points[i];
                Size size = tItem.GetTextSize(font);

                // 2 * Width / 2 equals Width, so the box is two text widths wide and about 4/3 of
                // the text height tall, with integer division. For a label at (100, 50) measuring
                // 40 by 18, a point collides when X lies strictly between 60 and 140 and Y
                // strictly between 38 and 62.
                collide = (
                    checkP.X > tItem.ItemPoint.X - (2 * size.Width / 2) &&
                    checkP.X < tItem.ItemPoint.X + (2 * size.Width / 2) &&
                    checkP.Y > tItem.ItemPoint.Y - (2 * size.Height / 3) &&
                    checkP.Y < tItem.ItemPoint.Y + (2 * size.Height / 3));
            }

            return collide;
        }

        public void DrawScale(Graphics g, Point origin, int radius)
        {
            using (Pen dashP = new Pen(SuperSverker.hmi.HMISettings.WINDOW_GREY, 1))
            {
                dashP.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;

                int centerX = origin.X;
                int centerY = origin.Y;
                int x = 0;
                int y = 0;
                double angle = 0;

                // Twelve dashed spokes, one every 30 degrees (PI / 6). Screen Y grows downward, so
                // a larger angle turns clockwise on screen.
                for (int i = 0; i < 12; i++)
                {
                    angle = (Math.PI / 6) * i;
                    x = System.Convert.ToInt32(centerX + (radius * Math.Cos(angle)));
                    y = System.Convert.ToInt32(centerY + (radius * Math.Sin(angle)));
                    g.DrawLine(dashP, centerX, centerY, x, y);
                }

                //The circumferance
                for (int i = 1; i < (3 + 1); i++)
                {
                    // The integer division gives rings at a quarter, a half and three quarters of
                    // the radius; with radius 100 that is 25, 50 and 75. No ring is drawn at the
                    // full radius.
                    int circleSize = System.Convert.ToInt32(i * radius / (3 + 1));
                    Rectangle circleRect = new Rectangle((centerX - circleSize), (centerY - circleSize), 2 * circleSize, 2 * circleSize);
                    g.DrawEllipse(dashP, circleRect);
                }
            }
        }
    }
}
