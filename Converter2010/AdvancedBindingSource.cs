/*
 * Extends BindingSource so that bound controls see the properties of the element type of a generic
 * collection. GetItemProperties reads DataSource, which may be an object or a Type. If that type
 * or its direct base type is generic and implements IEnumerable<T>, the properties are taken from
 * T. When T is an interface, its properties are merged with those of every interface it inherits.
 * In all other cases the base BindingSource logic answers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;

namespace Converter2010
{
    [Serializable()]
    [DefaultProperty("DataSource")]
    [ComplexBindingProperties("DataSource", "DataMember")]
    [DefaultEvent("CurrentChanged")]
    [ToolboxItem(true)]
    public class AdvancedBindingSource : BindingSource
    {
        #region .ctors
        public AdvancedBindingSource(IContainer container) : base(container)
        {
        }
        public AdvancedBindingSource()
            : base()
        {
        }
        public AdvancedBindingSource(Object ds, string dm)
            : base(ds, dm)
        {
        }
        #endregion

        private PropertyDescriptorCollection GetPropertiesByType(Type componentType)
        {
            PropertyDescriptorCollection props = null;
            // Interfaces take the merging path because TypeDescriptor reports only the members an
            // interface declares itself, not those of the interfaces it inherits.
            if (componentType.IsInterface)
                props = GetPropertiesByInterfaceType(componentType);
            else
                props = TypeDescriptor.GetProperties(componentType);
            return props;
        }

        /// <summary>
        /// Добавление в интерфейс, его наследуемых интерфейсов
        /// </summary>
        /// <param name="interfaceType">Тип интерфейса</param>
        public static PropertyDescriptorCollection GetPropertiesByInterfaceType(Type interfaceType)
        {
            // Only interface types are accepted; any other type makes this throw a plain
            // Exception.
            if (!interfaceType.IsInterface)
            {
                throw new Exception("Interface type must be supplied");
            }

            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(interfaceType);

            ArrayList propList = new ArrayList(props);
            // The collection returned by TypeDescriptor is read-only, so it is copied into a
            // writable one before the Add, RemoveAt and Insert calls below.
            props = new PropertyDescriptorCollection(propList.ToArray(typeof(PropertyDescriptor)) as
                PropertyDescriptor[], false);

            // GetInterfaces also returns indirectly inherited interfaces, so the properties of the
            // whole interface hierarchy are collected.
            foreach (Type i in interfaceType.GetInterfaces())
            {
                foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(i))
                {
                    PropertyDescriptor replacedPD = props[pd.Name];
                    if (replacedPD == null)
                    {
                        props.Add(pd);
                    }
                    else
                    {
                        //Assuming only inheritence included, type given for first must be more 'generic' than 
                        //the second implmentation
                        bool isAssignable = pd.ComponentType.IsAssignableFrom(replacedPD.ComponentType);
                        // When pd's declaring type is a base of the descriptor already held, the
                        // existing one stays. Otherwise pd takes its place at the same index,
                        // which keeps the property order unchanged.
                        if (!isAssignable)
                        {
                            int ind = props.IndexOf(replacedPD);
                            props.RemoveAt(ind);
                            props.Insert(ind, pd);
                        }
                    }
                }
            }

            return props;

        }

        public PropertyDescriptorCollection GetPropertiesByGenericCollection(Type gt)
        {
            // For List<Order> this gives IEnumerable<Order>, and argument 0 is Order. The caller
            // checks that the interface exists before calling, because a null result would fail on
            // the next line.
            Type enumerableInterface = gt.GetInterface("IEnumerable`1");
            Type genType = enumerableInterface.GetGenericArguments()[0];
            return GetPropertiesByType(genType);
        }

        private PropertyDescriptorCollection GetPropertiesByDataSource(
                Object dataSource, PropertyDescriptor[] listAccessors)
        {
            PropertyDescriptorCollection props = null;

            Type dataSourceType = null;
            // A Type data source is used as given; for any other object its runtime type is used,
            // and null gives no type.
            if( dataSource is Type )
            {
                dataSourceType = dataSource as Type;
            }
            else
                dataSourceType = dataSource!=null ? dataSource.GetType():null;
            if (dataSourceType != null)
            {
                // The base-type check also admits a class such as OrderList : List<Order>.
                if (dataSourceType.IsGenericType || (dataSourceType.BaseType != null && dataSourceType.BaseType.IsGenericType))
                {
                    if (dataSourceType.GetInterface("IEnumerable`1") != null)
                        props = GetPropertiesByGenericCollection(dataSourceType);
               
                }
            }
            if (props == null)
            {
                // Reached for a null DataSource, a non-generic type, or a type without
                // IEnumerable<T>. The listAccessors are used only on this path.
                props = base.GetItemProperties(listAccessors);
            }
            return props;
        }

        public override PropertyDescriptorCollection GetItemProperties(
                PropertyDescriptor[] listAccessors)
        {
            return GetPropertiesByDataSource(DataSource, listAccessors);
        }

      
    }
}
