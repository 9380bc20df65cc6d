/// <summary>
/// Интервальный класс, описывающий двухаправленный отрезок на прямой
/// Данный класс используется для определения отрезка целых чисел, к которым можно применить операторы ++ и --, с учётом ширины отрезка
/// Для примера, интервал 25 - 48 сдвигается минус на 24, благодаря значению ширины - 24. 
/// в результате получается интервал 1 - 24
/// </summary>
public class Interval
{
    /// <summary>
    /// минимальное значение интервала
    /// </summary>
    int m_min;
    /// <summary>
    /// максимальное значение интервала
    /// </summary>
    int m_max = 1;
    /// <summary>
    /// шаг / ширина интервала. Используется при применении операторов ++ и --
    /// </summary>
    int m_step = 1;

    /// <summary>
    /// конструктор
    /// </summary>
    /// <param name="min">минимальное значение</param>
    /// <param name="max">максимальное значение</param>
    /// <param name="step">шаг</param>
    public Interval(int min, int max, int step)
    {
        // Zero or negative steps become 1.
        if (step <= 0)
        {
            step = 1;
        }
        m_step = step;

        // An empty or inverted range becomes one step wide, so (5, 5, 3) becomes 5..8.
        if (min >= max)
        {
            max = min + step;
        }
        m_min = min;
        m_max = max;
    }
    /// <summary>
    /// минимальное значение
    /// </summary>
    public int Min
    {
        get
        {
            return m_min;
        }
    }
    /// <summary>
    /// максимальное значение
    /// </summary>
    public int Max
    {
        get
        {
            return m_max;
        }
    }
    /// <summary>
    /// если число num находится в интервале, то метод возвращает истину
    /// </summary>
    /// <param name="num">число проверки вхождения в интервал</param>
    /// <returns>если число num находится в интервале, то метод возвращает истину</returns>
    public bool InInterval(int num)
    {
        // Both ends count. For 1..24, both 1 and 24 are inside.
        return !(num > m_max || num < m_min);
    }
    /// <summary>
    /// если число num больше чем текущий интервал, то возвращается истина
    /// </summary>
    /// <param name="num">число проверки вхождения в интервал</param>
    /// <returns>если число num больше текущего интервала, то возвращаем истину</returns>
    public bool OnRightSide(int num)
    {
        return num > m_max;
    }
    /// <summary>
    /// если число num меньше чем текущий интервал, то возвращается истина
    /// </summary>
    /// <param name="num">число проверки вхождения в интервал</param>
    /// <returns>если число num мельше текущего интервала, то возвращаем истину</returns>
    public bool OnLeftSide(int num)
    {
        return num < m_min;
    }
    /// <summary>
    /// ширина интервала. Max - Min + 1
    /// </summary>
    public int Size
    {
        get
        {
            // Inclusive count, so 1..24 gives 24.
            return this.Max - this.Min + 1;
        }
    }
    /// <summary>
    /// инкремент интервала. 
    /// сдвигает оба конца интервала на значение шага, переданное при создании интервала
    /// </summary>
    /// <param name="interv">интервал, к которому применяется оператор</param>
    /// <returns>переданный интервал со сдвинутыми значениями</returns>
    public static Interval operator ++(Interval interv)
    {
        // Changes the instance in place and returns it. Prefix and postfix use therefore both
        // leave every reference seeing the shifted bounds. Int addition is unchecked by default,
        // so extreme values wrap around.
        interv.m_min += interv.m_step;
        interv.m_max += interv.m_step;

        return interv;
    }
    /// <summary>
    /// декремент интервала. 
    /// сдвигает оба конца интервала на значение шага, переданное при создании интервала
    /// </summary>
    /// <param name="interv">интервал, к которому применяется оператор</param>
    /// <returns>переданный интервал со сдвинутыми значениями</returns>
    public static Interval operator --(Interval interv)
    {
        interv.m_min -= interv.m_step;
        interv.m_max -= interv.m_step;

        return interv;
    }
    public override string ToString()
    {
        return "(" + Min + " to " + Max + ")";
    }
}
