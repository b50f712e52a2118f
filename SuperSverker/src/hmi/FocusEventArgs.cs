/*
 * Carries the details of a focus change as event arguments: a selection flag, a property name and
 * its value, and references to the owning BaseProperty and a Generator. Each member is plain
 * get/set storage with no checks.
 */
using System;

namespace SuperSverker.hmi
{
    public class FocusEventArgs : EventArgs
    {
        SuperSverker.hmi.applications.Generator generator;
        SuperSverker.hmi.applications.BaseProperty owner;
        bool m_selected;
        string m_property;
        string m_value;

        /// <summary>
        /// Leaves Selected false and every string and reference null until a setter is called.
        /// </summary>
        public FocusEventArgs()
        {
            
        }

        public FocusEventArgs(bool status)
        {
            m_selected = status;
        }

        public bool Selected
        {
            get{return m_selected;}
            set { m_selected = value; }

        }

        public string Property
        {
            get { return m_property; }
            set { m_property = value; }

        }

        public string Value
        {
            get { return m_value; }
            set { m_value = value; }

        }


        public SuperSverker.hmi.applications.BaseProperty Owner
        {
            set { owner = value; }
            get { return owner; }
        }

        /// <summary>
        /// Parent reads and writes the Generator field, not the owner; Owner holds the
        /// BaseProperty.
        /// </summary>
        public SuperSverker.hmi.applications.Generator Parent
        {
            set { generator = value; }
            get { return generator; }
        }

    }
}
