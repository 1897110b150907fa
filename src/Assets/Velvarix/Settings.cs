/*
 * Defines a callback type for any method that takes one string and returns nothing.
 */
namespace Velvarix
{
    delegate void StringSetter(string val);
}
